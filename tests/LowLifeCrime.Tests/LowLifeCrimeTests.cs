using GTA;
using GTA.Math;
using System;
using System.IO;
using System.Linq;
using Xunit;

// The stand-in's world is static: tests run one at a time, each on a world of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LowLifeCrimeTests
{
    const int Plain = 12345;       // a model that no rule names
    const int Rich = 1446741360;   // one of the script's rich models
    static readonly string BuildFolder = Path.GetDirectoryName(typeof(LowLifeCrimeTests).Assembly.Location);

    /// <summary>Starts the script as the host does, from a folder holding scripts/LowLifeCrime.ini (the build's by default).</summary>
    static LowLifeCrime Start(string folder = null)
    {
        // The settings path is relative to the current directory, so the directory is set before
        // the script is created.
        Environment.CurrentDirectory = folder ?? BuildFolder;
        // Reset creates the new player first, so the player's ped gets handle 1; that is the "ped
        // 1" in the tasks the tests expect, such as "flee ped 1".
        World.Reset();
        return new LowLifeCrime();
    }

    /// <summary>A new folder with scripts/LowLifeCrime.ini holding these lines, or none when null.</summary>
    static string Folder(string ini)
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(folder, "scripts"));
        if (ini != null)
        {
            File.WriteAllText(Path.Combine(folder, "scripts", "LowLifeCrime.ini"), ini);
        }
        return folder;
    }

    static void Frames(Script script, int count)
    {
        for (int i = 0; i < count; i++)
        {
            script.RunFrame();
        }
    }

    static void Attack(Script script)
    {
        // The press lasts one frame only: RunFrame clears JustPressed after raising Tick, so the
        // script sees it on exactly this frame.
        Game.JustPressed.Add(GTA.Control.Attack);
        script.RunFrame();
    }

    /// <summary>A ped on foot; by default 5 m ahead of the player, who stands at the origin facing +Y, and facing him.</summary>
    static Ped NewPed(float x = 0, float y = 5, float heading = 180, int money = 50, int model = Plain)
    {
        // Heading 180 gives the forward vector (−sin 180°, cos 180°) = (0, −1), so the default ped
        // at (0, 5) faces the player at the origin; the constructor adds it to World, where the
        // script finds it.
        return new Ped(new Model(model), new Vector3(x, y, 0), heading) { Money = money };
    }

    static void RideBike(float speed)
    {
        Ped player = Game.Player.Character;
        player.CurrentVehicle = new Vehicle(new Model("bike") { IsBike = true }, player.Position, 0) { ClassType = VehicleClass.Motorcycles, Speed = speed };
    }

    static Pickup Rob(Script script, Ped victim)
    {
        Game.Player.Target = victim;
        // 102 frames: one for the hands to go up, 100 of counting and one more for the wallet, as
        // RobWithFullCount checks.
        Frames(script, 102);
        return World.Pickups.Last();
    }

    /// <summary>Aims at the victim: hands up on the first frame, no wallet after 100 more, the wallet on the next.</summary>
    static void RobWithFullCount(Script script, Ped victim)
    {
        Game.Player.Target = victim;
        Frames(script, 1);
        Assert.Equal("hands up", victim.CurrentTask);
        Frames(script, 100);
        Assert.Empty(World.Pickups);
        Frames(script, 1);
    }

    static bool Seen(string text) => World.Events.Any(e => e.Contains(text));

    // the settings file, and every feature on without it
    [Theory]
    [InlineData(null, true)]
    [InlineData("[ARMED_ROBBERIES]\nArmed_Robberies=false\n[MOTORCYLE_ROBBERIES]\nMotorcycleRobbery=false\n", false)]
    public void SettingsSwitchFeaturesOff(string ini, bool on)
    {
        LowLifeCrime script = Start(Folder(ini));
        // The passer stands 1 m to the player's right, inside the 2 m that the motorcycle test
        // robs within.
        Ped victim = NewPed(), passer = NewPed(1, 0);
        Game.Player.Target = victim;
        Frames(script, 1);
        Game.Player.Target = null;
        RideBike(15);
        Attack(script);

        // The text is expected only when no settings file exists.
        Assert.Equal(ini == null, Seen("未找到"));
        Assert.Equal(on ? "hands up" : "none", victim.CurrentTask);
        Assert.Equal(on ? 0 : 50, passer.Money);
    }

    [Fact]
    public void OldVersionGivesWarning()
    {
        string folder = Folder(null);
        File.WriteAllText(Path.Combine(folder, "scripts\\Rob People.dll"), "");
        Start(folder);

        Assert.True(Seen("旧版本"));
    }

    [Fact]
    public void ArmedRobberyDropsTheWalletAfterAHundredFramesOfAiming()
    {
        LowLifeCrime script = Start();
        Ped victim = NewPed();
        RobWithFullCount(script, victim);

        Pickup wallet = World.Pickups.Single();
        Assert.Equal(PickupType.MoneyCase, wallet.Type);
        Assert.Equal(50, wallet.Value);
        // (0, 4.5, 0) is half a metre from the victim at (0, 5) along its forward vector (0, −1),
        // between victim and player.
        Assert.InRange((wallet.Position - new Vector3(0, 4.5f, 0)).Length(), 0, 0.01f);
        Assert.Equal(0, victim.Money);
        Assert.Equal("flee ped 1", victim.CurrentTask);
    }

    [Fact]
    public void VictimReportsOnceBeyondFortyMetres()
    {
        LowLifeCrime script = Start();
        Ped victim = NewPed();
        Rob(script, victim);
        // 39 m and then 41 m put the victim on each side of the forty metres in the test's name.
        victim.Position = new Vector3(0, 39, 0);
        Frames(script, 1);
        Assert.Equal(0, Game.Player.WantedLevel);
        victim.Position = new Vector3(0, 41, 0);
        Frames(script, 2);

        Assert.Equal(1, Game.Player.WantedLevel);
        Assert.Equal("phone", victim.CurrentTask);
    }

    [Fact]
    public void ScanTagsAtmUsersAndSupercarDrivers()
    {
        LowLifeCrime script = Start();
        // the scan ends at the first ATM user, so the driver comes first
        Ped driver = NewPed(30, 30, money: 0), atm = NewPed(money: 0);
        atm.Scenario = "PROP_HUMAN_ATM";
        driver.CurrentVehicle = new Vehicle(new Model("car"), driver.Position, 0) { ClassType = VehicleClass.Super };
        Frames(script, 100);
        Assert.Equal(0, atm.Money);
        Frames(script, 1);

        Assert.InRange(atm.Money, 500, 1000);
        Assert.Equal(BlipSprite.Dollar, atm.CurrentBlip.Sprite);
        Assert.Equal(BlipColor.Green, atm.CurrentBlip.Color);
        // The stub records natives it has no name for by their hash in hex; a later test checks
        // this one together with the blip.
        Assert.True(Seen("0xF2DD778C22B15BDA"));
        Assert.InRange(driver.Money, 500, 1000);
        Assert.False(driver.CurrentBlip.Exists());

        atm.Money = 0; // an empty wallet alone would give 25 to 100
        // 200 to 1000 is the rich range of LootRules, so the tag, not the empty wallet, decides
        // the loot; the robbery also removes the blip.
        Assert.InRange(Rob(script, atm).Value, 200, 1000);
        Assert.False(atm.CurrentBlip.Exists());
    }

    [Fact]
    public void MotorcycleRobberyTakesTheWalletsWithinTwoMetres()
    {
        LowLifeCrime script = Start();
        Ped near = NewPed(1.5f, 0), far = NewPed(2.5f, 0);
        RideBike(15);
        Attack(script);

        Assert.Equal(50, Game.Player.Money);
        Assert.Equal(0, near.Money);
        Assert.Equal(50, far.Money);
        Assert.True(near.IsRagdoll);
        Assert.True(Seen("_PLAY_AMBIENT_SPEECH1 " + near.Handle) && Seen("BASE_JUMP_PASSED"));
        Assert.Equal("fight ped 1", near.CurrentTask);
        near.Position = new Vector3(41, 0, 0);
        Frames(script, 1);
        Assert.Equal(1, Game.Player.WantedLevel);
    }

    [Theory]
    [InlineData("armed")]
    [InlineData("facing away")]
    [InlineData("near a cop")]
    [InlineData("guard model")]
    [InlineData("already robbed")]
    [InlineData("another being robbed")]
    public void RobberyRefuses(string why)
    {
        LowLifeCrime script = Start();
        // Heading 0 turns the victim's forward to (0, 1), away from the player at the origin.
        Ped victim = NewPed(heading: why == "facing away" ? 0 : 180, model: why == "guard model" ? 416176080 : Plain);
        if (why == "armed")
        {
            victim.Weapons.Current.Hash = WeaponHash.Pistol;
        }
        if (why == "near a cop")
        {
            NewPed(0.4f, 5).IsCop = true;
        }
        if (why == "already robbed")
        {
            Rob(script, victim);
            World.Pickups.Clear();
        }
        if (why == "another being robbed")
        {
            Game.Player.Target = NewPed(2, 5);
            // Fifty frames of aiming start a robbery of another ped, 2 m from the victim, which is
            // left unfinished when the aim moves on.
            Frames(script, 50);
        }
        Game.Player.Target = victim;
        Frames(script, 102);

        // Only the already robbed victim has a task, left over from fleeing the player after the
        // first robbery.
        Assert.Equal(why == "already robbed" ? "flee ped 1" : "none", victim.CurrentTask);
        Assert.Empty(World.Pickups);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RobberyStartsOverWhenTheVictimDiesOrGetsAway(bool dies)
    {
        LowLifeCrime script = Start();
        Ped first = NewPed(), second = NewPed(2, 5);
        Game.Player.Target = first;
        Frames(script, 60);
        if (dies)
        {
            first.IsDead = true;
        }
        else
        {
            first.Position = new Vector3(0, 51, 0);
        }
        Frames(script, 1);
        // The second victim then needs the full count again, and the single pickup shows the first
        // robbery dropped nothing.
        RobWithFullCount(script, second);

        Assert.Single(World.Pickups);
    }

    /// <summary>
    /// Rows: a rich victim raises 0 stars to 2 and 2 to 3, while a plain victim leaves 3 at 3; from
    /// 0, a plain victim gives 1 in VictimReportsOnceBeyondFortyMetres.
    /// </summary>
    [Theory]
    [InlineData(Rich, 0, 2)]
    [InlineData(Rich, 2, 3)]
    [InlineData(Plain, 3, 3)]
    public void WitnessStars(int model, int before, int after)
    {
        LowLifeCrime script = Start();
        Ped victim = NewPed(model: model);
        Rob(script, victim);
        Game.Player.WantedLevel = before;
        victim.Position = new Vector3(0, 41, 0);
        Frames(script, 2);

        Assert.Equal(after, Game.Player.WantedLevel);
        Assert.Equal("phone", victim.CurrentTask);
    }

    /// <summary>
    /// Each row pairs a player model with values for drawable slot 1 and prop slot 0; with them the
    /// victim flees instead of phoning and no star is added.
    /// </summary>
    [Theory]
    [InlineData(PedHash.FreemodeMale01, 1, 5)]
    [InlineData(PedHash.Franklin, 0, 8)]
    [InlineData(PedHash.Michael, 0, 20)]
    [InlineData(PedHash.Trevor, 0, 14)]
    public void MaskedPlayerLeavesNoWitness(PedHash model, int drawable, int prop)
    {
        LowLifeCrime script = Start();
        Ped player = Game.Player.Character, victim = NewPed();
        player.Model = model;
        player.Drawables[1] = drawable;
        player.Props[0] = prop;
        Rob(script, victim);
        victim.Position = new Vector3(0, 41, 0);
        Frames(script, 2);

        Assert.Equal(0, Game.Player.WantedLevel);
        Assert.Equal("flee ped 1", victim.CurrentTask);
    }

    /// <summary>
    /// Rows: a plain victim at noon with 5 in the wallet yields 25 to 100; at 21 or 6 with 50, 80
    /// to 200; a rich one at noon, 200 to 1000; a Hooker01SFY model with 2000, only 100 to 300.
    /// </summary>
    [Theory]
    [InlineData(Plain, 12, 5, 25, 100)]
    [InlineData(Plain, 21, 50, 80, 200)]
    [InlineData(Plain, 6, 50, 80, 200)]
    [InlineData(Rich, 12, 50, 200, 1000)]
    [InlineData((int)PedHash.Hooker01SFY, 12, 2000, 100, 300)]
    public void LootRules(int model, int hour, int wallet, int min, int max)
    {
        LowLifeCrime script = Start();
        World.ClockHours = hour;

        Assert.InRange(Rob(script, NewPed(money: wallet, model: model)).Value, min, max);
    }

    /// <summary>
    /// A wanted level of 1 stops the tagging; with ATM_Notification off, the ATM user still gets
    /// money but no blip and no hex-recorded native.
    /// </summary>
    [Theory]
    [InlineData(1, "", false)]
    [InlineData(0, "[ARMED_ROBBERIES]\nATM_Notification=false\n", true)]
    public void ScanNeedsNoWantedLevelAndNotificationForTheBlip(int wanted, string ini, bool tagged)
    {
        LowLifeCrime script = Start(Folder(ini));
        Ped atm = NewPed(money: 0);
        atm.Scenario = "PROP_HUMAN_ATM";
        Game.Player.WantedLevel = wanted;
        Frames(script, 101);

        Assert.Equal(tagged, atm.Money >= 500);
        Assert.False(atm.CurrentBlip.Exists() || Seen("0xF2DD778C22B15BDA"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MotorcycleVictimThatIsACopOrArmedLeavesNoWitness(bool cop)
    {
        LowLifeCrime script = Start();
        Ped victim = NewPed(1, 0);
        victim.IsCop = cop;
        victim.Weapons.Current.Hash = WeaponHash.Pistol;
        RideBike(15);
        Attack(script);
        // An armed cop gives two stars at once and takes no task; an armed civilian fights the
        // player and does not report even at 41 m.
        Assert.Equal(cop ? 2 : 0, Game.Player.WantedLevel);
        victim.Position = new Vector3(41, 0, 0);
        Frames(script, 1);

        Assert.Equal(cop ? 2 : 0, Game.Player.WantedLevel);
        Assert.Equal(cop ? "none" : "fight ped 1", victim.CurrentTask);
    }

    [Fact]
    public void MotorcycleRobberyWaitsForTheNextInterval()
    {
        LowLifeCrime script = Start();
        NewPed(1, 0);
        RideBike(15);
        Attack(script);
        Ped next = NewPed(-1, 0);
        Attack(script);
        Frames(script, 98);
        Assert.Equal(50, next.Money);
        // This press falls on frame 101, 100 frames or 5000 game ms after the first robbery, and
        // succeeds.
        Attack(script);

        Assert.Equal(0, next.Money);
    }

    [Fact]
    public void RobbedListKeepsTheLastTwenty()
    {
        LowLifeCrime script = Start();
        // 21 peds 1 m from the player, at angles 0 to 6.0 radians in steps of 0.3, all within the
        // 2 m reach of the first attack.
        Ped[] peds = Enumerable.Range(0, 21).Select(i => NewPed((float)Math.Cos(i * 0.3), (float)Math.Sin(i * 0.3))).ToArray();
        RideBike(15);
        Attack(script);
        Frames(script, 99);
        foreach (Ped ped in peds)
        {
            ped.Money = 50;
        }
        // Ped 0, the first robbed, has dropped off the list of twenty and is robbed again, while
        // ped 1 is still on it.
        Attack(script);

        Assert.Equal(0, peds[0].Money);
        Assert.Equal(50, peds[1].Money);
    }

    [Fact]
    public void PresumedRichListKeepsTheLastTwenty()
    {
        LowLifeCrime script = Start();
        Ped[] drivers = Enumerable.Range(0, 21).Select(i => NewPed(i, 30, money: 0)).ToArray();
        foreach (Ped driver in drivers)
        {
            driver.CurrentVehicle = new Vehicle(new Model("car"), driver.Position, 0) { ClassType = VehicleClass.Super };
        }
        Frames(script, 101);
        int first = drivers[0].Money, second = drivers[1].Money;
        Frames(script, 101);

        // The second scan gives driver 0 more money while driver 1 stays as it was, so only the
        // oldest of the 21 tags was dropped.
        Assert.True(drivers[0].Money > first);
        Assert.Equal(second, drivers[1].Money);
    }
}
