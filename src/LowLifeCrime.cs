/*
 * Adds street-robbery mechanics to the game, all driven from OnTick. On every tick with armed
 * robberies on, it runs the aim-to-rob flow, then witness reporting, then robbery cleanup. With
 * motorcycle robberies on, it also runs a punch-from-the-bike robbery while its cooldown allows.
 * Every 5000 ms of game time it lifts that cooldown and, when the player has no wanted level,
 * marks peds at ATMs or in super-class cars as presumed rich and adds cash to their wallets. The
 * handlers share field state (RobbedPed, RobberyInProgress, RobMeter, Witness and two capped ped
 * lists), and ProcessMoneyContext sets each payout.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System;
using System.Collections.Generic;
using System.IO;

public class LowLifeCrime : Script
{
    /// <summary>
    /// Peds already robbed. Both robbery paths skip any ped whose handle is here. OnTick caps the
    /// list at 20 by dropping the oldest entry, so a ped can be robbed again once enough newer
    /// robberies have pushed it out.
    /// </summary>
    List<Ped> PeopleRobbed = new List<Ped>();
    /// <summary>
    /// Peds marked by LookForRichPeople. Being in this list lifts the payout to 200–1000 in
    /// ProcessMoneyContext and makes a robbery remove the ped's blip. Like PeopleRobbed, it is
    /// trimmed oldest-first to 20 entries.
    /// </summary>
    List<Ped> PeoplePresumedRich = new List<Ped>();

    /// <summary>
    /// Counts ticks spent aiming at RobbedPed during a robbery. It resets to 0 when the loot drops
    /// or HandleRobberyCleanup ends the robbery.
    /// </summary>
    int RobMeter;
    bool Armed_Robberies = true;
    /// <summary>
    /// Read only in OnTick, where it gates the periodic rich-ped scan together with
    /// Armed_Robberies.
    /// </summary>
    bool ATM_Supercar_Check = true;
    bool ATM_Notification = true;
    bool MotorcycleRobbery = true;
    /// <summary>
    /// Cooldown flag for the bike robbery. HandleMotorcycleRobbery clears it, and the next 5000 ms
    /// interval in OnTick sets it back, so a new bike robbery waits for that interval boundary.
    /// </summary>
    bool CanMotorcycleRob = true;

    /// <summary>
    /// The ped whose hands-up robbery was last started. It is not cleared when a robbery ends,
    /// which is why HandleRobbery compares handles before starting a new one.
    /// </summary>
    Ped RobbedPed;
    /// <summary>
    /// The single ped that reports the player once more than 40 m away. A newer witness from either
    /// robbery path replaces an older one that has not reported yet.
    /// </summary>
    Ped Witness;
    /// <summary>
    /// Game time in ms of the last interval run. It starts at 0, so the interval body first runs
    /// once GameTime exceeds 5000.
    /// </summary>
    int gametime;
    int interval = 5000; // 5000ms

    bool RobberyInProgress;

    public LowLifeCrime()
    {
        Tick += OnTick;
        LoadSettings();

		if (File.Exists("scripts\\Rob People.dll"))
        {
			WarnPlayer("~c~持枪抢劫v1.1", "旧版本", "请删除People.dll .Sytalix汉化");
		}
    }

	/// <summary>
	/// Posts a feed notification with the default character picture: message is the body text, and
	/// title and script_name fill the two header fields.
	/// </summary>
	void WarnPlayer(string script_name, string title, string message)
	{
		Function.Call(Hash._SET_NOTIFICATION_TEXT_ENTRY, "STRING");
		Function.Call(Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, message);
		Function.Call(Hash._SET_NOTIFICATION_MESSAGE, "CHAR_DEFAULT", "CHAR_DEFAULT", true, 0, title, script_name);
	}

    void LoadSettings()
    {
		ScriptSettings settings = ScriptSettings.Load("scripts\\LowLifeCrime.ini");

		// When no settings object is returned, every flag keeps its field initializer, which is
		// true.
		if(settings == null)
        {
			WarnPlayer("~c~持枪抢劫v1.1", "~r~未找到", "~y~LowLifeCrime.ini~w~ 未找到.~n~~r~默认开启全功能.");
			return;
		}

        // Each key falls back to true when it is absent from the file.
        Armed_Robberies = settings.GetValue<bool>("ARMED_ROBBERIES", "Armed_Robberies", true);
        ATM_Notification = settings.GetValue<bool>("ARMED_ROBBERIES", "ATM_Notification", true);
        MotorcycleRobbery = settings.GetValue<bool>("MOTORCYLE_ROBBERIES", "MotorcycleRobbery", true);
        MotorcycleRobbery = settings.GetValue<bool>("MOTORCYLE_ROBBERIES", "MotorcycleRobbery", true);
    }

    /// <summary>
    /// True only while the ped is playing the ATM scenario, not merely standing near an ATM.
    /// </summary>
    bool IsPedInATM(Ped ped)
    {
        if (Function.Call<bool>(Hash.IS_PED_USING_SCENARIO, ped, "PROP_HUMAN_ATM"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Asks the game whether any cop ped lies inside a box centred on this ped. This is an area
    /// test, so a civilian standing close to a cop also counts. The box half-size is 0.5 m on foot;
    /// in an existing vehicle it is half the model's width, e.g. a 2.0 m wide car gives 1.0 m.
    /// </summary>
    bool IsCop(Ped ped)
    {
        Vector3 pos = ped.Position;
        float radius = 0.5f;

        // if we are in a vehicle we can use, get its dimensions to have a larger range
        if (ped.IsSittingInVehicle() && CanWeUse(ped.CurrentVehicle))
        {
            radius = ped.CurrentVehicle.Model.GetDimensions().X / 2;
        }
        // The native takes one corner then the opposite corner, built here as centre plus and
        // minus the half-size.
        return Function.Call<bool>(Hash.IS_COP_PED_IN_AREA_3D, pos.X + radius, pos.Y + radius, pos.Z + radius, pos.X - radius, pos.Y - radius, ped.Position.Z - radius);
    }

    /// <summary>
    /// Scans every world ped, skipping the player and peds already listed, so each ped gets the
    /// 500–1000 bonus at most once while it stays in the list.
    /// </summary>
    void LookForRichPeople()
    {
        // go through all the peds in the world and decide if they are presumed 'rich'
        foreach (Ped TargetPed in World.GetAllPeds())
        {
            if (!TargetPed.IsPlayer && !IsInPedList(TargetPed, PeoplePresumedRich))
            {
                if (TargetPed.IsHuman)
                {
                    if (IsPedInATM(TargetPed))
                    {
                        // ATM check
                        PeoplePresumedRich.Add(TargetPed);
                        TargetPed.Money += RandomInt(500, 1000);
                        // Both break statements leave the whole foreach after the first ATM user
                        // is handled, so peds after it in the scan wait for the next 5000 ms
                        // interval.
                        if (!ATM_Notification)
                        {
                            break;
                        }
                        // A dollar blip is added only when the ped has none, so an existing blip
                        // is left as it is.
                        if (!TargetPed.CurrentBlip.Exists())
                        {
                            TargetPed.AddBlip();
                            TargetPed.CurrentBlip.Sprite = BlipSprite.Dollar;
                            TargetPed.CurrentBlip.Color = BlipColor.Green;
                        }
                        // notification
                        Function.Call((Hash)0xF2DD778C22B15BDA);
                        break;
                    }
                    else if (IsInExpensiveCar(TargetPed))
                    {
                        // supercar check
                        PeoplePresumedRich.Add(TargetPed);
                        TargetPed.Money += RandomInt(500, 1000);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any current weapon other than the unarmed hash counts as armed.
    /// </summary>
    bool IsArmed(Ped ped)
    {
        if (ped.Weapons.Current.Hash == WeaponHash.Unarmed) //if it is an unarmed hash
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Trigger: riding a bike faster than 10 speed units, not aiming, not in melee, and Attack just
    /// pressed this frame. Several peds can be robbed by one press because the cooldown is only
    /// checked before the call.
    /// </summary>
    void HandleMotorcycleRobbery()
    {
        Ped player = Game.Player.Character;
        if (player.IsSittingInVehicle())
        {
            // if you press <attack> on a bike when the bike is > 10ms
            if (player.CurrentVehicle.Model.IsBike && player.CurrentVehicle.Speed > 10f && !Game.Player.IsAiming && Game.IsControlJustPressed(2, GTA.Control.Attack) && !(Game.Player.Character.IsInMeleeCombat))
            {
                // Every on-foot human within 2 m who is not in PeopleRobbed is robbed in the same
                // pass.
                foreach (Ped ped in World.GetNearbyPeds(player, 2f)) // look for nearby peds in a 2m radius
                {
                    if (ped.IsHuman) // check if it is a human
                    {
                        if (!ped.IsSittingInVehicle()) // check if it is in a vehicle
                        {
                            if (!IsInPedList(ped, PeopleRobbed)) // check the ped hasn't been robbed before
                            {
                                PeopleRobbed.Add(ped);

                                // reactions
                                Function.Call(Hash._PLAY_AMBIENT_SPEECH1, ped.Handle, "Generic_Insult_High", "Speech_Params_Force");
                                // Ragdolls the ped with 2000 ms timing values so the hit reads as
                                // a knock-down.
                                Function.Call(Hash.SET_PED_TO_RAGDOLL, ped, 2000, 2000, 3, true, true, false);
                                Function.Call((Hash)0x418EF2A1BCE56685, 1151);
                                Function.Call((Hash)0xB158DFCCC56E5C5B, ped, true);

                                // Because IsCop is an area test, hitting any ped standing near a
                                // cop adds two wanted stars.
                                if (IsCop(ped))
                                {
                                    Game.Player.WantedLevel += 2;
                                }
                                else
                                {
                                    // aggro
                                    ped.Task.FightAgainst(Game.Player.Character);
                                    // Only unarmed victims become the witness; armed ones are
                                    // simply set to fight the player.
                                    if (!IsArmed(ped))
                                    {
                                        Witness = ped; // making them a witness
                                    }
                                }

                                // get the amount of money to give the player
                                int money = ProcessMoneyContext(ped.Money, ped);

                                // remove presumpion of richness
                                if (IsInPedList(ped, PeoplePresumedRich))
                                {
                                    // The ped stays in PeoplePresumedRich; only its dollar blip is
                                    // removed.
                                    if (ped.CurrentBlip.Exists())
                                    {
                                        ped.CurrentBlip.Remove();
                                    }
                                }

                                // update their wallet
                                ped.Money = 0;
                                // The payout is computed before the wallet is zeroed because
                                // ProcessMoneyContext reads ped.Money. The cash goes straight to
                                // the player, unlike the aimed robbery, which drops a pickup.
                                Game.Player.Money += money;

                                // sound
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, 0, "BASE_JUMP_PASSED", "HUD_AWARDS");

                                CanMotorcycleRob = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches on Handle, so two wrapper objects for the same game ped count as one entry. It is a
    /// linear scan over lists capped near 20.
    /// </summary>
    bool IsInPedList(Ped ped, List<Ped> list)
    {
		foreach (Ped p in list)
        {
			if (p.Handle == ped.Handle)
            {
				return true;
			}
		}
        return false;
    }

    /// <summary>
    /// Ends an active robbery when RobbedPed no longer exists, is dead, or is more than 50 m from
    /// the player, and zeroes RobMeter so a later robbery starts fresh.
    /// </summary>
    void HandleRobberyCleanup()
    {
        if (RobberyInProgress)
        {
            if (CanWeUse(RobbedPed))
            {
                if (RobbedPed.IsDead || !RobbedPed.IsInRangeOf(Game.Player.Character.Position, 50f))
                {
                    RobberyInProgress = false;
                    RobMeter = 0;
                }
            }
            else
            {
                RobberyInProgress = false;
                RobMeter = 0;
            }
        }
    }

    /// <summary>
    /// Reports once the witness is alive and beyond 40 m. Below 3 stars, a rich-model witness adds
    /// two stars (0→2, 1→3, and 2 is set straight to 3) and any other witness adds one. At 3 stars
    /// or more, the level is left alone.
    /// </summary>
    void HandleWitnesses()
    {
        // if the witness is alive and far away, give the player a wanted level
        if (CanWeUse(Witness)) // if the ped exists
        {
            if (Witness.IsAlive)
            {
                if (!Witness.IsInRangeOf(Game.Player.Character.Position, 40f))
                {
                    if (Game.Player.WantedLevel < 3)
                    {
                        if (IsRichPed((PedHash)Witness.Model.Hash))
                        {
                            Function.Call((Hash)0xAA5F02DB48D704B9, 5);
                            if (Game.Player.WantedLevel == 2)
                            {
                                // need this check because the game doesn't let 5 star wanted level happen
                                Game.Player.WantedLevel = 3;
                            }
                            else
                            {
                                Game.Player.WantedLevel += 2;
                            }
                        }
                        else
                        {
                            Function.Call((Hash)0xAA5F02DB48D704B9, 5);
                            Game.Player.WantedLevel += 1;
                        }
                    }
                    // The phone task, release and clearing run whatever the wanted level is, so
                    // each witness reports only once.
                    Witness.Task.UseMobilePhone();
                    Witness.MarkAsNoLongerNeeded();
                    Witness = null;
                }
            }
        }
    }

    /// <summary>
    /// Called every tick while the player targets a ped. The first qualifying tick starts the
    /// robbery. Each later tick on that ped raises RobMeter, and on the tick it passes 100 (about 101 ticks of
    /// aiming) the loot is dropped.
    /// </summary>
    void HandleRobbery()
    {
        // robbery mechanic

        Entity ent = Game.Player.GetTargetedEntity();

        // Stops the whole flow while the player is in melee, so a robbery only progresses on ticks
        // spent aiming.
        if (!Game.Player.Character.IsInMeleeCombat)
        {
            if (CanWeUse(ent))
            {
                if (Function.Call<bool>(Hash.IS_ENTITY_A_PED, ent))
                {
                    // The IS_ENTITY_A_PED check above guarantees the cast yields a ped.
                    Ped TargetPed = ent as Ped;
                    // checks
                    // you cannot pick on your own gang members
                    // they must be in range
                    // exception for security guard flamer model
                    // must not already have been robbed
                    if (TargetPed.IsHuman)
                    {
                        if (TargetPed.RelationshipGroup != Game.Player.Character.RelationshipGroup)
                        {
                            if (TargetPed.IsInRangeOf(Game.Player.Character.Position, 20f))
                            {
                                if (TargetPed.Model != new Model(416176080))
                                {
                                    // Uses IsPedInList, which matches by handle in the same way as
                                    // IsInPedList.
                                    if (!IsPedInList(TargetPed, PeopleRobbed))
                                    {
                                        // if a robbery is in progress, or if we are aiming at them and they are ahead of us
                                        if (RobberyInProgress || IsThisEntityAheadOfThatEntity(Game.Player.Character, TargetPed))
                                        {
                                            // The following checks drop peds in vehicles, near
                                            // cops, ragdolled, dead, injured or armed. Any of them
                                            // failing skips the tick without ending the robbery.
                                            if (TargetPed.IsOnFoot)
                                            {
                                                if (!IsCop(TargetPed))
                                                {
                                                    if (!TargetPed.IsRagdoll)
                                                    {
                                                        if (TargetPed.IsAlive)
                                                        {
                                                            if (!TargetPed.IsInjured)
                                                            {
                                                                if (!IsArmed(TargetPed))
                                                                {
                                                                    // set them to scared, if no rob is in progress
                                                                    if ((!CanWeUse(RobbedPed) || RobbedPed.Handle != TargetPed.Handle) && !RobberyInProgress)
                                                                    {
                                                                        // Starts a robbery only when none is running and the
                                                                        // target is not the previous RobbedPed.
                                                                        RobberyInProgress = true;
                                                                        RobbedPed = TargetPed;

                                                                        // AlwaysKeepTask and BlockPermanentEvents keep the
                                                                        // ped in the hands-up pose instead of reacting to
                                                                        // gunfire or threats.
                                                                        TargetPed.AlwaysKeepTask = true;
                                                                        TargetPed.Task.ClearAll();

                                                                        // hands up task
                                                                        Function.Call(Hash.TASK_HANDS_UP, TargetPed, 10000, Game.Player.Character, -1, false);
                                                                        // Applied after the hands-up task has been issued.
                                                                        TargetPed.BlockPermanentEvents = true;

                                                                        Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character.Handle, "Generic_Insult_High", "Speech_Params_Force");
                                                                    }
                                                                    else if (RobbedPed.Handle == TargetPed.Handle)
                                                                    {
                                                                        // robbery of this ped in progress: robmeter
                                                                        Function.Call(Hash.UPDATE_TASK_HANDS_UP_DURATION, TargetPed, 5000); // need to keep their hands up
                                                                        // RobMeter counts ticks rather than time, so the
                                                                        // wait depends on frame rate: 101 ticks at 60 ticks
                                                                        // per second is about 1.7 s.
                                                                        RobMeter++;
                                                                    }

                                                                    // Also evaluated on the starting tick, but RobMeter
                                                                    // is 0 then, so loot cannot drop on the first tick.
                                                                    if (RobMeter > 100)
                                                                    {
                                                                        // if they are robbed

                                                                        RobMeter = 0;
                                                                        // Listing the victim stops it from being targeted
                                                                        // again until the list trims it out.
                                                                        PeopleRobbed.Add(TargetPed);

                                                                        Function.Call(Hash._PLAY_AMBIENT_SPEECH1, TargetPed.Handle, "GENERIC_FRIGHTENED_MED", "SPEECH_PARAMS_FORCE_SHOUTED_CRITICAL");

                                                                        // An unmasked player leaves the victim as the
                                                                        // witness that HandleWitnesses later reports.
                                                                        if (!IsMasked(Game.Player.Character))
                                                                        {
                                                                            Witness = TargetPed;
                                                                        }

                                                                        TargetPed.Task.FleeFrom(Game.Player.Character);

                                                                        // Computed before the wallet is zeroed, as
                                                                        // ProcessMoneyContext reads TargetPed.Money.
                                                                        int money = ProcessMoneyContext(TargetPed.Money, TargetPed);

                                                                        // remove presumpion of richness
                                                                        if (IsInPedList(TargetPed, PeoplePresumedRich))
                                                                        {
                                                                            if (TargetPed.CurrentBlip.Exists())
                                                                            {
                                                                                TargetPed.CurrentBlip.Remove();
                                                                            }
                                                                        }

                                                                        // update their wallet
                                                                        TargetPed.Money = 0;

                                                                        // drop a pickup holding the cash taken
                                                                        World.CreateAmbientPickup(PickupType.MoneyCase, TargetPed.Position + TargetPed.ForwardVector * 0.5f, new Model("prop_ld_wallet_01"), money);

                                                                        // RobbedPed keeps its value, so aiming at the same
                                                                        // ped later does not enter the starting branch.
                                                                        RobberyInProgress = false;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Each later rule overwrites the earlier result, so priority runs hooker, rich, night, low
    /// wallet, then the actual wallet. Example: a rich ped at noon with 5000 yields 200–1000, not
    /// 5000; a ped holding 5 at 22:00 yields 80–200.
    /// </summary>
    int ProcessMoneyContext(int money, Ped ped)
    {
        // determine how much a person has
        // if they have no money give them a bit
        if (money < 10)
        {
            money = RandomInt(25, 100);
        }

        // if it is night time, give more money
        if (IsNightTime())
        {
            money = RandomInt(80, 200);
        }

        // if they are a rich ped, even more money
        if (IsRichPed((PedHash)ped.Model.Hash) || IsInPedList(ped, PeoplePresumedRich))
        {
            money = RandomInt(200, 1000);
        }

        if (IsHooker((PedHash)ped.Model.Hash))
        {
            money = RandomInt(100, 300);
        }

        return money;
    }

    void OnTick(object sender, EventArgs e)
    {
        // interval settings
        if (Game.GameTime > gametime + interval)
        {
            // Resets the interval timer, so the block below runs roughly every 5000 ms.
            gametime = Game.GameTime;
            if (!CanMotorcycleRob)
            {
                CanMotorcycleRob = true;
            }

            // The rich-ped scan pauses while the player is wanted.
            if (Armed_Robberies && ATM_Supercar_Check && Game.Player.WantedLevel == 0)
            {
                LookForRichPeople();
            }
        }

        // robberies
        if (Armed_Robberies)
        {
            // Cleanup runs after HandleRobbery, so the 50 m and death checks see this tick's
            // robbery state.
            HandleRobbery();
            HandleWitnesses();
            HandleRobberyCleanup();
        }

        // motorcycle robbery
        if (MotorcycleRobbery)
        {
            if (CanMotorcycleRob)
            {
                HandleMotorcycleRobbery();
            }
        }

        // ped memory handling
        if (PeopleRobbed.Count > 20)
        {
            // Removes at most one entry per tick, which is enough because each tick adds few
            // entries.
            PeopleRobbed.RemoveAt(0);
        }
        if (PeoplePresumedRich.Count > 20)
        {
            PeoplePresumedRich.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only the Super vehicle class counts as expensive.
    /// </summary>
    bool IsInExpensiveCar(Ped ped)
    {
        if (ped.IsSittingInVehicle()) // if they are in a vehicle
        {
            // this vehicle class system is somewhat random, car class 7 is "super" lol
            if (ped.CurrentVehicle.ClassType == VehicleClass.Super)
            {
                return true;
            }
        }
        return false;
    }

    // get a list of pedhash enum models that should provide more loot
    bool IsRichPed(PedHash model)
    {
        // Rebuilt on every call and matched by model hash.
        List<PedHash> models = new List<PedHash>();
        models.Add((PedHash)1446741360);
        models.Add((PedHash)1146800212);
        models.Add((PedHash)(-1106743555));
        models.Add((PedHash)1423699487);
        models.Add((PedHash)1982350912);
        models.Add((PedHash)(-1606864033));
        models.Add((PedHash)1546450936);
        models.Add((PedHash)1068876755);
        models.Add((PedHash)1720428295);
        models.Add((PedHash)549978415);
        models.Add((PedHash)920595805);
        models.Add((PedHash)1446741360);
        models.Add((PedHash)(-929103484));
        models.Add((PedHash)1347814329);
        models.Add((PedHash)664399832);
        models.Add((PedHash)2120901815);
        models.Add((PedHash)(-912318012));
        models.Add((PedHash)532905404);
        models.Add((PedHash)826475330);
        models.Add((PedHash)(-1280051738));
        models.Add((PedHash)(-1366884940));
        models.Add((PedHash)(-1589423867));
        models.Add((PedHash)(-1211756494));

        if (models.Contains(model))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for the three hooker models.
    /// </summary>
    bool IsHooker(PedHash model)
    {
        List<PedHash> models = new List<PedHash>();
        models.Add(PedHash.Hooker01SFY);
        models.Add(PedHash.Hooker02SFY);
        models.Add(PedHash.Hooker03SFY);

        if (models.Contains(model))
        {
            return true;
        }
        return false;
    }

    bool IsNightTime()
    {
        int time = Function.Call<int>(Hash.GET_CLOCK_HOURS);
        // Night runs from 21:00 through 06:59, so hour 20 counts as day.
        return time > 20 || time < 7;
    }

    /// <summary>
    /// For the two freemode models, any non-zero drawable in component 1 counts as a mask. For
    /// Franklin, Michael and Trevor, the prop index at anchor 0 must be in that character's listed
    /// set.
    /// </summary>
    bool IsMasked(Ped ped)
    {
        List<int> maskNumbersFranklin = new List<int>() { 8, 9, 10, 11, 12, 13, 14 };
        List<int> maskNumbersMichael = new List<int>() { 14, 15, 16, 17, 18, 19, 20 };
        List<int> maskNumbersTrevor = new List<int>() { 14, 15, 16, 17, 18, 19, 20 };
        if (ped.Model == PedHash.FreemodeFemale01 || ped.Model == PedHash.FreemodeMale01)
        {
            if (Function.Call<int>(Hash.GET_PED_DRAWABLE_VARIATION, Game.Player.Character, 1) != 0)
            {
                return true;
            }
        }
        if (ped.Model == PedHash.Franklin && maskNumbersFranklin.Contains(Function.Call<int>(Hash.GET_PED_PROP_INDEX, ped, 0)))
        {
            return true;
        }
        if (ped.Model == PedHash.Michael && maskNumbersMichael.Contains(Function.Call<int>(Hash.GET_PED_PROP_INDEX, ped, 0)))
        {
            return true;
        }
        if (ped.Model == PedHash.Trevor && maskNumbersTrevor.Contains(Function.Call<int>(Hash.GET_PED_PROP_INDEX, ped, 0)))
        {
            return true;
        }
        return false;
    }

    bool IsCopNearby(Vector3 pos, float radius)
    {
        // The same box test as IsCop, but with a centre and half-size chosen by the caller.
        return Function.Call<bool>(Hash.IS_COP_PED_IN_AREA_3D, pos.X + radius, pos.Y + radius, pos.Z + radius, pos.X - radius, pos.Y - radius, pos.Z - radius);
    }

    int RandomInt(int min, int max)
    {
        // The native's upper bound is exclusive, so the increment makes max inclusive:
        // RandomInt(500, 1000) can return 1000.
        max++;
        return Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, min, max);
    }

    bool IsThisEntityAheadOfThatEntity(Entity ent1, Entity ent2)
    {
        Vector3 loc1 = ent1.Position;
        // Converts ent1's world position into ent2's local frame, where positive Y is in front.
        // HandleRobbery passes the player first, so the test is whether the player stands in front
        // of the target.
        return Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS, ent2, loc1.X, loc1.Y, loc1.Z).Y > 0;
    }

    void DisplayHelpTextThisFrame(string text)
    {
        Function.Call(Hash._SET_TEXT_COMPONENT_FORMAT, "STRING");
        Function.Call(Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
        // Shows the text in the help box through the literal-string text entry.
        Function.Call(Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL, 0, 0, 0, -1);
    }

    /// <summary>
    /// False for null or for a handle the game no longer has.
    /// </summary>
    bool CanWeUse(Entity entity)
    {
        if (entity != null)
        {
            if (entity.Exists())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same handle comparison as IsInPedList; HandleRobbery calls this one.
    /// </summary>
    bool IsPedInList(Ped ped, List<Ped> list)
    {
        foreach (Ped p in list)
        {
            if (p.Handle == ped.Handle)
            {
                return true;
            }
        }
        return false;
    }
}
