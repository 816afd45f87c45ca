// Stand-in for the game's script hook (namespace GTA.Native). Natives that answer are computed from
// the in-memory World; what the game would draw or play is recorded in World.Events with its arguments.
using GTA.Math;
using System;
using System.Linq;

namespace GTA.Native
{
    // Own numbering: the script casts the numbers of the natives it has no name for to this type.
    public enum Hash : ulong
    {
        _SET_NOTIFICATION_TEXT_ENTRY, _ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, _SET_NOTIFICATION_MESSAGE,
        _SET_TEXT_COMPONENT_FORMAT, _DISPLAY_HELP_TEXT_FROM_STRING_LABEL, _PLAY_AMBIENT_SPEECH1, PLAY_SOUND_FRONTEND,
        IS_PED_USING_SCENARIO, IS_COP_PED_IN_AREA_3D, IS_ENTITY_A_PED, GET_RANDOM_INT_IN_RANGE, GET_CLOCK_HOURS,
        GET_PED_DRAWABLE_VARIATION, GET_PED_PROP_INDEX, GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS,
        TASK_HANDS_UP, UPDATE_TASK_HANDS_UP_DURATION, SET_PED_TO_RAGDOLL
    }

    public static class Function
    {
        static readonly Random random = new Random();
        // text components gathered for the next notification or help text
        static string text = "";

        public static void Call(Hash hash, params object[] args)
        {
            Call<object>(hash, args);
        }

        public static T Call<T>(Hash hash, params object[] args)
        {
            return (T)Run(hash, args);
        }

        static object Run(Hash hash, object[] a)
        {
            switch (hash)
            {
                case Hash.IS_PED_USING_SCENARIO:
                    return PedOf(a[0]).Scenario == (string)a[1];
                case Hash.IS_COP_PED_IN_AREA_3D:
                    float[] c = a.Select(Convert.ToSingle).ToArray();
                    return World.GetAllPeds().Any(p => p.IsCop && Between(p.Position.X, c[0], c[3]) && Between(p.Position.Y, c[1], c[4]) && Between(p.Position.Z, c[2], c[5]));
                case Hash.IS_ENTITY_A_PED:
                    return a[0] is Ped;
                case Hash.GET_RANDOM_INT_IN_RANGE:
                    return random.Next(Convert.ToInt32(a[0]), Convert.ToInt32(a[1]));
                case Hash.GET_CLOCK_HOURS:
                    return World.ClockHours;
                case Hash.GET_PED_DRAWABLE_VARIATION:
                    int drawable;
                    return PedOf(a[0]).Drawables.TryGetValue(Convert.ToInt32(a[1]), out drawable) ? drawable : 0;
                case Hash.GET_PED_PROP_INDEX:
                    int prop;
                    return PedOf(a[0]).Props.TryGetValue(Convert.ToInt32(a[1]), out prop) ? prop : -1; // -1: no prop
                case Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS:
                    Entity entity = (Entity)a[0];
                    Vector3 d = new Vector3(Convert.ToSingle(a[1]), Convert.ToSingle(a[2]), Convert.ToSingle(a[3])) - entity.Position;
                    Vector3 f = entity.ForwardVector;
                    // the entity's right is its forward turned a quarter clockwise
                    return new Vector3(d.X * f.Y - d.Y * f.X, d.X * f.X + d.Y * f.Y, d.Z);
                case Hash.TASK_HANDS_UP:
                    PedOf(a[0]).SetTask("hands up");
                    return null;
                case Hash.UPDATE_TASK_HANDS_UP_DURATION:
                    return null; // tasks here have no duration to update
                case Hash._SET_NOTIFICATION_TEXT_ENTRY:
                case Hash._SET_TEXT_COMPONENT_FORMAT:
                    text = "";
                    return null;
                case Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                    text += a[0];
                    return null;
                case Hash._SET_NOTIFICATION_MESSAGE:
                    World.Record("notification: " + a[5] + " | " + a[4] + " | " + text);
                    return null;
                case Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL:
                    World.Record("help text: " + text);
                    return null;
                case Hash.SET_PED_TO_RAGDOLL:
                    PedOf(a[0]).RagdollUntil = Game.GameTime + Convert.ToInt32(a[1]);
                    goto default;
                default:
                    string name = Enum.IsDefined(typeof(Hash), hash) ? hash.ToString() : "0x" + ((ulong)hash).ToString("X16");
                    World.Record(string.Join(" ", new object[] { name }.Concat(a)));
                    return null;
            }
        }

        static bool Between(float value, float corner1, float corner2)
        {
            return value >= System.Math.Min(corner1, corner2) && value <= System.Math.Max(corner1, corner2);
        }

        // a ped comes as a Ped or as its Handle
        static Ped PedOf(object ped)
        {
            return ped as Ped ?? World.GetAllPeds().First(p => p.Handle == Convert.ToInt32(ped));
        }
    }
}
