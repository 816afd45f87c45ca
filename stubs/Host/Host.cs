// Stand-in for the game and its script hook: creates LowLifeCrime once, as the hook does, then plays
// the world and the player's input from the commands on standard input (see README), printing what
// the stand-in of the hook records as it happens.
using GTA;
using GTA.Math;
using System;
using System.Linq;

static class Host
{
    static int printed;

    static void Main()
    {
        World.Reset();
        LowLifeCrime script = new LowLifeCrime();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                Run(script, words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                Console.WriteLine("error: " + e.Message + " (" + line.Trim() + ")");
            }
        }
    }

    static void Run(Script script, string[] w)
    {
        switch (w[0])
        {
            case "player":
                Ped player = Game.Player.Character;
                player.Position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                player.Heading = float.Parse(w[3]);
                if (w.Length > 4)
                {
                    player.Model = ModelOf(w[4]);
                }
                break;
            case "ped":
                Ped ped = new Ped(ModelOf(w[1]), new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0), float.Parse(w[4])) { Money = int.Parse(w[5]), IsCop = w.Contains("cop") };
                ped.Weapons.Current.Hash = w.Contains("armed") ? WeaponHash.Pistol : WeaponHash.Unarmed;
                ped.Scenario = w.Contains("atm") ? "PROP_HUMAN_ATM" : null;
                Console.WriteLine(ped);
                break;
            case "vehicle":
                Ped driver = PedOf(w[1]);
                VehicleClass type = (VehicleClass)Enum.Parse(typeof(VehicleClass), w[2], true);
                bool bike = type == VehicleClass.Motorcycles;
                Model model = new Model(bike ? "bike" : "car") { IsBike = bike, Dimensions = bike ? new Vector3(0.8f, 2.2f, 1.2f) : new Vector3(2f, 4.5f, 1.4f) };
                driver.CurrentVehicle = new Vehicle(model, driver.Position, driver.Heading) { ClassType = type, Speed = float.Parse(w[3]) };
                Console.WriteLine(driver.CurrentVehicle);
                break;
            case "aim":
                Game.Player.Target = w[1] == "none" ? null : PedOf(w[1]);
                break;
            case "attack":
                Game.JustPressed.Add(Control.Attack);
                break;
            case "move":
                PedOf(w[1]).Position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0);
                break;
            case "kill":
                PedOf(w[1]).IsDead = true;
                break;
            case "clock":
                World.ClockHours = int.Parse(w[1]);
                break;
            case "prop":
                PedOf(w[1]).Props[int.Parse(w[2])] = int.Parse(w[3]);
                break;
            case "drawable":
                PedOf(w[1]).Drawables[int.Parse(w[2])] = int.Parse(w[3]);
                break;
            // In the game the hook raises Tick every frame while time runs on; here game time and
            // Tick move only on this command, 50 ms per frame.
            case "tick":
                for (int frames = int.Parse(w[1]); frames > 0; frames--)
                {
                    script.RunFrame();
                    Print();
                }
                break;
            case "status":
                Console.WriteLine("player money " + Game.Player.Money + ", wanted level " + Game.Player.WantedLevel);
                foreach (Ped p in World.GetAllPeds().Where(p => !p.IsPlayer))
                {
                    Console.WriteLine(p + ": money " + p.Money + ", task " + p.CurrentTask + ", blip " + p.CurrentBlip + ", " + (p.IsAlive ? "alive" : "dead"));
                }
                break;
            default:
                throw new FormatException("unknown command");
        }
    }

    static Model ModelOf(string name) => (PedHash)Enum.Parse(typeof(PedHash), name, true);

    static Ped PedOf(string handle) => handle == "player" ? Game.Player.Character : World.GetAllPeds().First(p => p.Handle == int.Parse(handle));

    static void Print()
    {
        for (; printed < World.Events.Count; printed++)
        {
            Console.WriteLine(Game.GameTime + " ms: " + World.Events[printed]);
        }
    }
}
