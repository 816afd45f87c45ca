// Stand-in for the game's script hook (namespace GTA): an in-memory world that the stand-in host in
// stubs/Host and the tests fill, with the members LowLifeCrime calls and the few the host needs.
using GTA.Math;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;

        /// <summary>
        /// One frame, as the host runs it: game time moves on by Game.FrameTime, Tick is raised, then
        /// the controls pressed for this frame are released.
        /// </summary>
        public void RunFrame()
        {
            Game.GameTime += Game.FrameTime;
            Tick?.Invoke(this, EventArgs.Empty);
            Game.JustPressed.Clear();
        }
    }

    public class ScriptSettings
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads an INI file from a Windows path relative to the current folder; null when it is missing.</summary>
        public static ScriptSettings Load(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                return null;
            }
            ScriptSettings settings = new ScriptSettings();
            string section = "";
            foreach (string line in File.ReadAllLines(path).Select(l => l.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (equals > 0)
                {
                    settings.values[section + "]" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return settings;
        }

        public T GetValue<T>(string section, string key, T defaultValue)
        {
            string value;
            if (values.TryGetValue(section + "]" + key, out value))
            {
                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
            }
            return defaultValue;
        }
    }

    public static class Game
    {
        /// <summary>Game milliseconds that one frame of the host takes.</summary>
        public const int FrameTime = 50;
        public static readonly HashSet<Control> JustPressed = new HashSet<Control>();
        public static Player Player { get; internal set; }
        public static int GameTime { get; set; }

        /// <summary>
        /// The index, which picks the control group in the game, is ignored here: any control
        /// pressed this frame counts, whatever group is asked for.
        /// </summary>
        public static bool IsControlJustPressed(int index, Control control) => JustPressed.Contains(control);
    }

    public class Player
    {
        // the player's ped is in a relationship group of its own (1); other peds are in group 0
        public Ped Character { get; } = new Ped(PedHash.Franklin, default(Vector3), 0) { RelationshipGroup = 1 };
        public int Money { get; set; }
        public int WantedLevel { get; set; }
        /// <summary>The entity the player aims at, or null.</summary>
        public Entity Target { get; set; }
        /// <summary>
        /// Here the player aims only while having a target, unlike the game, where a player can aim
        /// with nothing in the sights.
        /// </summary>
        public bool IsAiming => Target != null;

        public Entity GetTargetedEntity() => Target;
    }

    public abstract class Entity
    {
        internal Blip blip;

        protected Entity(Model model, Vector3 position, float heading)
        {
            Handle = World.Add(this);
            Model = model;
            Position = position;
            Heading = heading;
        }

        public int Handle { get; }
        public Model Model { get; set; }
        public Vector3 Position { get; set; }
        /// <summary>Degrees: 0 faces +Y, turning anticlockwise.</summary>
        public float Heading { get; set; }
        public bool IsDead { get; set; }
        public bool IsAlive => !IsDead;
        public Blip CurrentBlip => blip ?? new Blip(null);

        public Vector3 ForwardVector
        {
            get
            {
                double heading = Heading * System.Math.PI / 180;
                return new Vector3((float)-System.Math.Sin(heading), (float)System.Math.Cos(heading), 0);
            }
        }

        public bool Exists() => World.Entities.Contains(this);
        public bool IsInRangeOf(Vector3 position, float range) => (Position - position).Length() < range;
        /// <summary>
        /// The call is only recorded here, and the entity stays in World; in the game it hands the
        /// entity back for the game to clean up.
        /// </summary>
        public void MarkAsNoLongerNeeded() => World.Record(this + " no longer needed");

        public Blip AddBlip()
        {
            blip = new Blip(this);
            World.Record(this + " blip added");
            return blip;
        }

        public override string ToString() => GetType().Name.ToLowerInvariant() + " " + Handle;
    }

    public class Ped : Entity
    {
        public readonly Dictionary<int, int> Drawables = new Dictionary<int, int>(), Props = new Dictionary<int, int>();

        public Ped(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
        }

        public bool IsPlayer => this == Game.Player.Character;
        public bool IsHuman { get; set; } = true;
        public bool IsCop { get; set; }
        /// <summary>The scenario the ped is using, such as PROP_HUMAN_ATM, or null.</summary>
        public string Scenario { get; set; }
        public int Money { get; set; }
        public Vehicle CurrentVehicle { get; set; }
        public bool IsOnFoot => CurrentVehicle == null;
        public bool IsInMeleeCombat { get; set; }
        internal int RagdollUntil { get; set; }
        public bool IsRagdoll => Game.GameTime < RagdollUntil;
        /// <summary>
        /// Here only a dead ped counts as injured, unlike the game, where a living ped also counts
        /// once its health falls low enough.
        /// </summary>
        public bool IsInjured => IsDead;
        public int RelationshipGroup { get; set; }
        public bool AlwaysKeepTask { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public string CurrentTask { get; private set; } = "none";
        public Tasks Task => new Tasks(this);
        public WeaponCollection Weapons { get; } = new WeaponCollection();

        public bool IsSittingInVehicle() => CurrentVehicle != null;

        internal void SetTask(string task)
        {
            if (task != CurrentTask)
            {
                World.Record(this + " task: " + (CurrentTask = task));
            }
        }
    }

    public class Tasks
    {
        readonly Ped ped;

        internal Tasks(Ped ped)
        {
            this.ped = ped;
        }

        /// <summary>
        /// Each task here only sets and records the CurrentTask label, whereas in the game it
        /// orders the ped to act.
        /// </summary>
        public void FightAgainst(Ped target) => ped.SetTask("fight " + target);
        public void FleeFrom(Ped target) => ped.SetTask("flee " + target);
        public void ClearAll() => ped.SetTask("none");
        public void UseMobilePhone() => ped.SetTask("phone");
    }

    public class WeaponCollection
    {
        public Weapon Current { get; } = new Weapon();
    }

    public class Weapon
    {
        public WeaponHash Hash { get; set; } = WeaponHash.Unarmed;
    }

    public class Vehicle : Entity
    {
        public Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
        }

        public float Speed { get; set; }
        public VehicleClass ClassType { get; set; }
    }

    public struct Model
    {
        public Model(int hash) : this()
        {
            Hash = hash;
        }

        /// <summary>
        /// The hash here is .NET's string hash of the lower-cased name, not the hash the game
        /// computes from a model name.
        /// </summary>
        public Model(string name) : this(name.ToLowerInvariant().GetHashCode())
        {
            Name = name;
        }

        public int Hash { get; }
        public string Name { get; }
        public bool IsBike { get; set; }
        public Vector3 Dimensions { get; set; }

        public Vector3 GetDimensions() => Dimensions;

        public static implicit operator Model(PedHash hash) => new Model((int)hash);
        public static bool operator ==(Model a, Model b) => a.Hash == b.Hash;
        public static bool operator !=(Model a, Model b) => a.Hash != b.Hash;
        public override bool Equals(object other) => other is Model && (Model)other == this;
        public override int GetHashCode() => Hash;
        public override string ToString() => Name ?? (Enum.IsDefined(typeof(PedHash), Hash) ? ((PedHash)Hash).ToString() : Hash.ToString());
    }

    public class Blip
    {
        readonly Entity owner;

        internal Blip(Entity owner)
        {
            this.owner = owner;
        }

        public BlipSprite Sprite { get; set; }
        public BlipColor Color { get; set; }

        public bool Exists() => owner != null && owner.blip == this;

        public void Remove()
        {
            if (Exists())
            {
                owner.blip = null;
                World.Record(owner + " blip removed");
            }
        }

        public override string ToString() => Exists() ? Sprite + " " + Color : "none";
    }

    public class Pickup
    {
        public PickupType Type;
        public Vector3 Position;
        public int Value;
    }

    public static class World
    {
        public static readonly List<Entity> Entities = new List<Entity>();
        public static readonly List<Pickup> Pickups = new List<Pickup>();
        /// <summary>What the game would have drawn, played or done, in order.</summary>
        public static readonly List<string> Events = new List<string>();
        static int lastHandle;

        public static int ClockHours { get; set; }

        /// <summary>Empties the world: a new player at the origin, game time 0, noon.</summary>
        public static void Reset()
        {
            Entities.Clear();
            Pickups.Clear();
            Events.Clear();
            Game.JustPressed.Clear();
            lastHandle = 0;
            Game.GameTime = 0;
            ClockHours = 12;
            Game.Player = new Player();
        }

        internal static int Add(Entity entity)
        {
            Entities.Add(entity);
            return ++lastHandle;
        }

        public static void Record(string happening) => Events.Add(happening);

        public static Ped[] GetAllPeds() => Entities.OfType<Ped>().ToArray();

        public static Ped[] GetNearbyPeds(Ped ped, float radius) => GetAllPeds().Where(p => p != ped && p.IsInRangeOf(ped.Position, radius)).ToArray();

        public static Pickup CreateAmbientPickup(PickupType type, Vector3 position, Model model, int value)
        {
            Pickup pickup = new Pickup { Type = type, Position = position, Value = value };
            Pickups.Add(pickup);
            Record("pickup " + type + " (" + model + ") worth " + value + " at " + position);
            return pickup;
        }
    }

    // Own numbering, none equal to a model number that the script names.
    public enum PedHash { Hooker01SFY = 9001, Hooker02SFY, Hooker03SFY, FreemodeMale01, FreemodeFemale01, Franklin, Michael, Trevor }
    public enum WeaponHash : uint { Unarmed, Pistol }
    public enum BlipSprite { Standard, Dollar }
    public enum BlipColor { White, Green }
    public enum VehicleClass { Sedans, Super, Motorcycles }
    public enum PickupType { MoneyCase }
    public enum Control { Attack }
}
