/*
 * Builds the Dungeon and Custom scenes in code when Host loads them by name. Each builder first
 * calls MakePrefabs, which refills the static prefab fields and makes the music player. It then
 * places the players, camera and HUD, and lays out rooms on the grid given by RoomCentre. Walls,
 * Doorway, Room and the enemy helpers place objects by offsets from a room's centre. Small helpers
 * such as Make, Box, Body and Look add the GameObject, collider, rigidbody and sprite that each
 * piece needs, and wiring is done by setting component fields right after AddComponent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that the engine's scene files play in the game: builds the Dungeon and Custom
/// scenes out of GameObjects and the project's components, and their prefabs. Sprites and clips are
/// blank placeholders, each named for what it stands for. Every rule stays in the scripts.
/// </summary>
public static class Scenes
{
    // The prefabs of the scene being built.
    static GameObject sword, thrown_sword, shot_arrow, thrown_boomerang, enemy_boomerang, placed_bomb, explode_effect;
    /// <summary>
    /// These are rewritten by each MakePrefabs call, so they hold the prefabs of the scene built
    /// last. Player, Foe, Boss and Hud copy them into component fields.
    /// </summary>
    static GameObject rupee, heart, bomb, spawn_effect, death_effect, fireball_barrage, wallmaster, heart_ui_prefab;
    static GameObject music_player;

    public static void Register()
    {
        // These names are what Host.LoadScene must be given; Program passes its first argument, or
        // Dungeon.
        Host.RegisterScene("Dungeon", Dungeon);
        Host.RegisterScene("Custom", Custom);
    }

    // Room (i, j) is centred at (7.5 + 16i, 5 + 11j).
    public static Vector3 RoomCentre(int i, int j)
    {
        // Rooms step 16 across and 11 up, so (2, 0) is centred at (39.5, 5), (1, 1) at (23.5, 16)
        // and (3, 1) at (55.5, 16).
        return new Vector3(7.5f + 16f * i, 5f + 11f * j);
    }

    static void Dungeon()
    {
        // This must run first. Player, Hud, Foe and Boss read the prefab fields and music_player,
        // and would otherwise copy those of an earlier scene, or null.
        MakePrefabs();
        // The player starts 3 below the entrance room's centre (39.5, 5), facing north toward the
        // key and the locked door.
        GameObject player = Player("Player", new Vector3(39.5f, 2f), 'n', false);
        MainCamera(RoomCentre(2, 0));
        // The HUD follows this player's own health and inventory; Custom passes shared ones
        // instead.
        Hud(player.GetComponent<HasHealth>(), player.GetComponent<HasInventory>(), player.GetComponent<PlayerController>());

        // The entrance room (2, 0): pickups, and a locked door north.
        Walls(2, 0, "wen");
        // Only this rupee and the heart below get a CollectableEffect, each with its own flash
        // sprite.
        Item(Make("rupee", new Vector3(37.5f, 2f)), "rupee").AddComponent<CollectableEffect>().newSprite = Art("rupee_flash");
        Item(Make("rupee", new Vector3(36.5f, 2f)), "rupee");
        Item(Make("rupee", new Vector3(35.5f, 2f)), "rupee");
        Boomerang(Make("boomerang", new Vector3(34.5f, 2f)));
        Item(Make("bomb", new Vector3(41.5f, 2f)), "bomb");
        Item(Make("bomb", new Vector3(42.5f, 2f)), "bomb");
        Item(Make("bow", new Vector3(43.5f, 2f)), "Untagged");
        Item(Make("heart", new Vector3(39.5f, 4f)), "heart").AddComponent<CollectableEffect>().newSprite = Art("heart_flash");
        Item(Make("key", new Vector3(39.5f, 7f)), "key");
        // The door is closed and in no room, so it is active at once, and its two pieces fill the
        // gap that Walls left in the north wall.
        Doorway("locked_door", 2, 0, 'n', false, null);

        // West (1, 0): the enemy room, its doors open until the player steps in.
        Walls(1, 0, "en");
        // This uses a plain BoxCollider rather than Box, so the collider keeps its default size
        // and stays solid.
        Make("water", new Vector3(21f, 3f), null, "water").AddComponent<BoxCollider>();
        GameObject room = Room("room_enemies", 1, 0);
        Foe<RandomMovementOnGrid>("Octorok", new Vector3(20f, 7f), 2, room);
        Foe<RandomMovementOnGrid>("Octorok1", new Vector3(27f, 3f), 2, room);
        // The Keese is the one flyer, so the grid pace set in Foe does not reach it, and its own
        // speed is set here instead.
        Foe<FlyingMovement>("Keese", new Vector3(23f, 5f), 1, room).GetComponent<FlyingMovement>().movementSpeed = 2f;
        Foe<RandomMovementOnGrid>("Goriya", new Vector3(19f, 3f), 3, room).AddComponent<RandomBoomerangAttack>().thrown_boomerang = enemy_boomerang;
        GameObject stalfos = Foe<RandomMovementOnGrid>("Stalfos", new Vector3(26f, 7f), 2, room);
        // The key is made at the Stalfos's position as its child. Foe has already deactivated the
        // Stalfos, so the key is inactive along with it.
        Item(Make("key", stalfos.transform.position, stalfos), "key");
        Dialogue("CLEAR THE ROOM TO OPEN THE DOORS", new Vector3(23.5f, 8f), room);
        // These reward pickups sit at the room centre (23.5, 5), as children of the room, and stay
        // switched off until something activates them.
        Item(Make("heart", new Vector3(23.5f, 5f), room), "heart").SetActive(false);
        Item(Make("rupee", new Vector3(24.5f, 5f), room), "rupee").SetActive(false);
        // Both doors start opened, with trigger colliders and the open sprite, as children of the
        // room.
        Doorway("east_door", 1, 0, 'e', true, room);
        Doorway("north_door", 1, 0, 'n', true, room);

        // North of it (1, 1): the boss.
        Walls(1, 1, "s");
        room = Room("room_boss", 1, 1);
        Boss<AquamentusMovement>(new Vector3(26f, 16f), room);
        Item(Make("heart", new Vector3(20.5f, 16f), room), "heart").SetActive(false);

        // East (3, 0): blade traps, each flush in its corner; then (4, 0): wall hands.
        Walls(3, 0, "we");
        room = Room("room_blades", 3, 0);
        // Each trap is flush in its corner. 49.9 is 55.5 − 7 + 1 + 0.4 (the centre, the west wall
        // line, half the 2-thick wall and half the 0.8 box), and 8.1 is 5 + 4.5 − 1 − 0.4. The
        // second trap mirrors this at 61.1 and 1.9.
        BladeTrap("BladeTrap", new Vector3(49.9f, 8.1f), room);
        BladeTrap("BladeTrap1", new Vector3(61.1f, 1.9f), room);
        Walls(4, 0, "w");
        room = Room("room_hands", 4, 0);
        // The spawner sits at (71.5 − 7, 5 − 4.5), where the west and south wall lines of room (4,
        // 0) meet.
        GameObject spawner = Make("WallmasterSpawner", new Vector3(64.5f, 0.5f), room, "enemy");
        spawner.AddComponent<WallmasterSpawner>().wallmasterObject = wallmaster;
        spawner.GetComponent<WallmasterSpawner>().wallmasterSound = Sound("wallmaster");
        // The spawner is made with Make rather than Foe, so it has to be switched off here by
        // hand.
        spawner.SetActive(false);

        // North of the entrance (2, 1): a push block that opens the north door, and two blocks that
        // open the double door east.
        Walls(2, 1, "sne");
        room = Room("room_blocks", 2, 1);
        // This room plays no enemiesDefeatedSound; the push block and the double door carry their
        // own secret clip.
        room.GetComponent<RoomTrigger>().enemiesDefeatedSound = null;
        PushableBlock block = Block(new Vector3(37.5f, 17f), room);
        block.linked_to_door = true;
        GameObject north_door = Doorway("block_door", 2, 1, 'n', false, null);
        foreach (Transform piece in north_door.transform)
        {
            piece.GetComponent<DoorController>().controlled_by_pushblock = true;
            piece.GetComponent<DoorController>().key_can_open = false;
        }
        block.door = north_door.transform.GetChild(0).GetComponent<DoorController>();
        // The one door the block opens takes the other piece with it, as its child.
        north_door.transform.GetChild(1).SetParent(block.door.transform);
        // Because this door is split, the east gap gets two 2 × 0.5 pieces stacked 0.25 above and
        // below the wall middle, one for doorObj1 and one for doorObj2.
        GameObject double_door = Doorway("double_door", 2, 1, 'e', false, null, true);
        DoubleDoorController doubles = Make("double_door_control", RoomCentre(2, 1)).AddComponent<DoubleDoorController>();
        doubles.doorObj1 = double_door.transform.GetChild(0).GetComponent<DoorController>();
        doubles.doorObj2 = double_door.transform.GetChild(1).GetComponent<DoorController>();
        doubles.doorObj1.key_can_open = false;
        doubles.doorObj2.key_can_open = false;
        // Unlike the first block, these two have no room parent.
        doubles.block1 = Block(new Vector3(41.5f, 17f), null);
        doubles.block2 = Block(new Vector3(42.5f, 18f), null);
        doubles.doorOpenSound = Sound("secret");

        // Behind them (2, 2) and (3, 1), joined by stairs.
        Walls(2, 2, "s");
        Walls(3, 1, "w");
        // The first stairs, at (57.5, 18) in room (3, 1), send the player to (39.5, 29) in room
        // (2, 2) and the camera to that room's centre. The second stairs lead back to (57.5, 17)
        // in room (3, 1).
        Stairs(new Vector3(57.5f, 18f), new Vector3(39.5f, 29f), RoomCentre(2, 2));
        Stairs(new Vector3(41.5f, 29f), new Vector3(57.5f, 17f), RoomCentre(3, 1));
    }

    static void Custom()
    {
        MakePrefabs();
        // The players start 4.5 either side of the room centre (39.5, 5), facing each other.
        GameObject player = Player("Player", new Vector3(35f, 5f), 'e', true);
        GameObject player1 = Player("Player1", new Vector3(45f, 5f), 'w', true);
        // Only the second player's id is set; the first keeps its default.
        player1.GetComponent<PlayerController>().playerId = 1;
        MainCamera(RoomCentre(2, 0));

        GameObject manager = Make("GameManager", Vector3.zero);
        SharedHealth shared_health = manager.AddComponent<SharedHealth>();
        // The shared health starts at 6 of 6, like each player's own, and both shared components
        // list the two players.
        shared_health.health = 6;
        shared_health.maxHealth = 6;
        shared_health.players = new GameObject[] { player, player1 };
        SharedInventory shared_inventory = manager.AddComponent<SharedInventory>();
        shared_inventory.players = new GameObject[] { player, player1 };
        // The HUD shows the shared health and inventory, but takes the first player's controller.
        Hud(shared_health, shared_inventory, player.GetComponent<PlayerController>());

        // The north gap is for the locked door and the east gap for the barrier.
        Walls(2, 0, "ne");
        Item(Make("rupee", new Vector3(37f, 5f)), "rupee");
        Item(Make("bomb", new Vector3(38f, 5f)), "bomb");
        Item(Make("key", new Vector3(35f, 7f)), "key");
        Item(Make("heart", new Vector3(45f, 7f)), "heart");
        Item(Make("bow", new Vector3(39f, 5f)), "Untagged");
        Boomerang(Make("boomerang", new Vector3(35f, 8f)));
        Doorway("locked_door", 2, 0, 'n', false, null);

        // Two switches that, held together, open the barrier in the east doorway: floor strips on the
        // players' way east, the second running through the doorway under the barrier. Like the
        // barrier they stay solid until both are held, so each player holds one by walking into it.
        GameObject doubles = Make("double_door_control", RoomCentre(2, 0));
        doubles.AddComponent<DoubleDoorController>().doorOpenSound = Sound("secret");
        // The first strip spans x 35.5 to 40.5, just east of the first player at x 35. The second
        // spans 45.5 to 49.5, running through the doorway at 46.5.
        Box(Make("switch", new Vector3(38f, 5f), doubles), 5f, 0.8f, true).gameObject.AddComponent<TouchingPlayer>();
        Box(Make("switch", new Vector3(47.5f, 5f), doubles), 4f, 0.8f, true).gameObject.AddComponent<TouchingPlayer>();
        // The barrier is 2 by 1 and solid, spanning x 45.5 to 47.5 and y 4.5 to 5.5, which is the
        // unit gap in the east wall at 39.5 + 7.
        Box(Make("barrier", new Vector3(46.5f, 5f), doubles), 2f, 1f, false);

        // With no room, Foe leaves the boss active from the start, standing between the two
        // players.
        GameObject boss = Boss<CustomAquamentusMovement>(new Vector3(42f, 5f), null);
        boss.GetComponent<CustomAquamentusMovement>().hostility = player;

        // The ball is the object that Program's Describe reports under the name ball.
        GameObject ball = Make("ball", new Vector3(39.5f, 3f));
        Body(ball, false);
        Box(ball, 0.5f, 0.5f, false);
        Look(ball, "ball");
        ball.AddComponent<ZALVATOFunBallController>();
    }

    static void MakePrefabs()
    {
        // These are the burst prefabs for the missiles. The sword shard gets normal and white
        // sprites and speed 4, while the arrow burst sets isSword false and is given a normal
        // sprite only.
        GameObject shard = Host.Prefab("SwordExplosion");
        Look(shard, "sword_shard");
        SwordExplosion burst = shard.AddComponent<SwordExplosion>();
        burst.speed = 4f;
        burst.normal = Art("sword_shard");
        burst.white = Art("sword_shard_white");
        GameObject arrow_burst = Host.Prefab("ArrowExplosion");
        Look(arrow_burst, "arrow_burst");
        arrow_burst.AddComponent<SwordExplosion>().isSword = false;
        arrow_burst.GetComponent<SwordExplosion>().normal = Art("arrow_burst");

        sword = Host.Prefab("sword");
        sword.tag = "weapon";
        Box(sword, 0.8f, 0.8f, true);
        Look(sword, "sword");
        sword.AddComponent<SwordController>();
        thrown_sword = Missile("thrown_sword", true, shard);
        shot_arrow = Missile("arrow", false, arrow_burst);
        // One helper builds the pickup and both thrown prefabs, so all three carry the boomerang
        // tag, a trigger box, a non-kinematic body and the boomerang clip.
        thrown_boomerang = Boomerang(Host.Prefab("thrown_boomerang"));
        enemy_boomerang = Boomerang(Host.Prefab("enemy_boomerang"));
        placed_bomb = Host.Prefab("placed_bomb");
        Box(placed_bomb, 0.8f, 0.8f, false);
        Look(placed_bomb, "placed_bomb");
        explode_effect = Host.Prefab("bomb_explosion");
        Look(explode_effect, "bomb_explosion");

        // These are the pickups that Foe passes to every enemy as drops.
        rupee = Item(Host.Prefab("rupee"), "rupee");
        heart = Item(Host.Prefab("heart"), "heart");
        bomb = Item(Host.Prefab("bomb"), "bomb");

        spawn_effect = Host.Prefab("spawn_cloud");
        Look(spawn_effect, "spawn_cloud");
        Explosion cloud = spawn_effect.AddComponent<Explosion>();
        cloud.frame0 = Art("spawn_cloud_0");
        cloud.frame1 = Art("spawn_cloud_1");
        cloud.frame2 = Art("spawn_cloud_2");
        death_effect = Host.Prefab("enemy_death");
        Look(death_effect, "enemy_death");
        EnemyDeath death = death_effect.AddComponent<EnemyDeath>();
        death.frame0 = Art("enemy_death_0");
        death.frame1 = Art("enemy_death_1");
        death.frame2 = Art("enemy_death_2");
        death.frame3 = Art("enemy_death_3");

        // Three fireballs: one aimed at the player, one drifting up and one down before launch.
        fireball_barrage = Host.Prefab("fireball_barrage");
        // k runs −1, 0, 1, giving each fireball a different distanceFromTarget, and all three
        // start at the barrage's origin.
        for (int k = -1; k <= 1; k++)
        {
            // Made under the template, each fireball becomes part of it (Engine.Reparent moves it
            // out of the scene list), so it is cloned along with the barrage.
            GameObject fireball = Make("fireball", Vector3.zero, fireball_barrage);
            Body(fireball, false);
            Box(fireball, 0.5f, 0.5f, true);
            Look(fireball, "fireball");
            fireball.AddComponent<LocalPositionTracker>();
            // This is the same gridSize as the player's.
            fireball.AddComponent<MovementBase>().gridSize = 0.5f;
            Health(fireball, 1);
            Enemy fire = fireball.AddComponent<Enemy>();
            fire.obstacle = true;
            fire.stunnable = false;
            fire.destroyOnTouch = true;
            FireballController flight = fireball.AddComponent<FireballController>();
            flight.distanceFromTarget = k;
            flight.launchSpeed = 5f;
            flight.sprite0 = Art("fireball_0");
            flight.sprite1 = Art("fireball_1");
            flight.sprite2 = Art("fireball_2");
            flight.sprite3 = Art("fireball_3");
        }

        // A wall hand: it grabs, it does no contact damage, and the sword can kill it.
        wallmaster = Host.Prefab("Wallmaster");
        wallmaster.tag = "enemy";
        Body(wallmaster, true);
        Box(wallmaster, 0.8f, 0.8f, true);
        Look(wallmaster, "wallmaster");
        wallmaster.AddComponent<MovementBase>();
        Health(wallmaster, 2);
        wallmaster.AddComponent<Enemy>().damage_dealt = 0;
        wallmaster.GetComponent<Enemy>().deathEffect = death_effect;
        wallmaster.AddComponent<WallmasterController>();

        // A HUD heart: its child covers it by fillAmount.
        heart_ui_prefab = Host.Prefab("heart_ui_heart");
        heart_ui_prefab.AddComponent<Image>().sprite = Art("heart_full");
        // The cover is the heart's first child; Program reads its fillAmount for each heart under
        // heart_ui.
        Ui("heart_cover", heart_ui_prefab).AddComponent<Image>().sprite = Art("heart_empty");

        // A scene object, not a prefab: the players' controllers stop its music at game over.
        music_player = Make("music_player", Vector3.zero);
        music_player.AddComponent<AudioSource>().clip = Sound("dungeon_music");
    }

    static GameObject Player(string name, Vector3 position, char facing, bool two_player)
    {
        GameObject player = Make(name, position, null, "player");
        Body(player, false);
        Box(player, 0.8f, 0.8f, false);
        // Sorting order 2 draws Link over sprites left at the default order 0.
        Look(player, "link").sortingOrder = 2;
        player.AddComponent<Animator>();
        ArrowKeyMovement movement = player.AddComponent<ArrowKeyMovement>();
        movement.gridSize = 0.5f;
        movement.direction = facing;
        // Two-player scenes get the TwoPlayer subclasses. Every field below is set through the
        // base type, so the wiring is the same in both cases.
        HasHealth hp = two_player ? player.AddComponent<TwoPlayerHealth>() : player.AddComponent<HasHealth>();
        hp.health = 6;
        hp.maxHealth = 6;
        hp.hurt_sound = Sound("link_hurt");
        hp.death_sound = Sound("link_die");
        HasInventory inventory = two_player ? player.AddComponent<TwoPlayerInventory>() : player.AddComponent<HasInventory>();
        inventory.rupee_collection_sound_clip = Sound("rupee");
        inventory.heart_collection_sound_effect = Sound("heart");
        inventory.key_collection_sound_effect = Sound("key");
        inventory.bow_collection_sound_clip = Sound("item");
        inventory.weapon_collection_sound_clip = Sound("fanfare");
        inventory.weapon_collection_sprite = Art("link_holding_item");
        player.AddComponent<LocalPositionTracker>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.death_sound = Sound("game_over");
        controller.hp_warning_sound = Sound("low_health");
        // This is a live scene object made by MakePrefabs, so MakePrefabs must run before any
        // player is made.
        controller.musicPlayer = music_player;
        AttackController attack = two_player ? player.AddComponent<TwoPlayerAttackController>() : player.AddComponent<AttackController>();
        attack.sword = sword;
        attack.thrown_sword = thrown_sword;
        attack.shot_arrow = shot_arrow;
        attack.thrown_boomerang = thrown_boomerang;
        attack.placed_bomb = placed_bomb;
        attack.explode_effect = explode_effect;
        attack.sword_sound = Sound("sword");
        attack.thrown_sword_sound = Sound("sword_shoot");
        attack.bow_sound = Sound("arrow");
        attack.bomb_explode_sound = Sound("bomb_blow");
        return player;
    }

    // The main camera for a room stands 2 above its centre, with the screen shaker as a child.
    static void MainCamera(Vector3 room_centre)
    {
        // The MainCamera tag is what lets Camera.main, used by Program, find this camera. For room
        // (2, 0) it stands at (39.5, 7, −10), and Stairs repeat the same offset for their camera
        // destination.
        GameObject camera = Make("Main Camera", room_centre + new Vector3(0f, 2f, -10f), null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();
        Make("shaker", camera.transform.position, camera).AddComponent<ScreenShakeEffect>();
    }

    static void Hud(HasHealth health, HasInventory inventory, PlayerController controller)
    {
        // Canvas has no parent; the panel under it holds the UIController, and Program reads the
        // panel's anchoredPosition.x.
        GameObject canvas = Ui("Canvas", null);
        GameObject panel = Ui("panel", canvas);
        panel.AddComponent<LerpToDesiredUIPosition>();
        UIController ui = panel.AddComponent<UIController>();
        ui.hashealth = health;
        ui.inventory = inventory;
        ui.playerController = controller;
        ui.rupee_text = Ui("rupee_text", panel).AddComponent<Text>();
        ui.bomb_text = Ui("bomb_text", panel).AddComponent<Text>();
        ui.key_text = Ui("key_text", panel).AddComponent<Text>();
        ui.godmode_text = Ui("godmode_text", panel).AddComponent<Text>();
        ui.godmode_text.text = "GOD MODE";
        ui.sword_image = Ui("sword_image", panel).AddComponent<Image>();
        ui.sword_image.sprite = Art("sword_icon");
        ui.second_weapon_icon = Ui("second_weapon_icon", panel).AddComponent<Image>();
        ui.bow_image = Art("bow_icon");
        ui.bomb_image = Art("bomb_icon");
        ui.boomerang_image = Art("boomerang_icon");
        ui.heartPrefab = heart_ui_prefab;
        // This is an empty holder for the HUD hearts; Program finds it by this name and reads each
        // child's cover.
        Ui("heart_ui", panel);
    }

    // Walls two units thick round room (i, j), with a one-unit gap mid-wall on each side in gaps.
    static void Walls(int i, int j, string gaps)
    {
        foreach (char side in "nesw")
        {
            bool upright = side == 'e' || side == 'w';
            Vector3 middle = WallMiddle(i, j, side);
            float length = upright ? 11f : 16f;
            if (gaps.IndexOf(side) < 0)
            {
                Wall(middle, upright, length);
            }
            else
            {
                // For a north or south wall, piece = (16 − 1) / 2 = 7.5 and the pieces sit 4.25
                // either side of the middle. Each covers 0.5 to 8 on its side, leaving −0.5 to 0.5
                // open. An east or west wall gets 5-long pieces, 3 from the middle.
                float piece = (length - 1f) / 2f;
                Vector3 along = upright ? new Vector3(0f, 0.5f + piece / 2f) : new Vector3(0.5f + piece / 2f, 0f);
                Wall(middle - along, upright, piece);
                Wall(middle + along, upright, piece);
            }
        }
    }

    static Vector3 WallMiddle(int i, int j, char side)
    {
        Vector3 dir = Utilities.directionCharToVec(side);
        // For a unit direction the offset is 7 across or 4.5 up or down, which is half of 16 − 2
        // and of 11 − 2. This centres each 2-thick wall one unit inside the room's edge.
        return RoomCentre(i, j) + new Vector3(dir.x * 7f, dir.y * 4.5f);
    }

    static void Wall(Vector3 position, bool upright, float length)
    {
        GameObject wall = Make("wall", position, null, "wall");
        // The wall is 2 thick across the side and its length runs along it; it is solid.
        Box(wall, upright ? 2f : length, upright ? length : 2f, false);
    }

    // A door in the gap on one side of room (i, j): one piece in an east or west wall, two in a north
    // or south wall, or two stacked when split. The pieces stand in the wall and are tagged so; the
    // doorway is tagged "door".
    static GameObject Doorway(string name, int i, int j, char side, bool opened, GameObject parent, bool split = false)
    {
        GameObject doorway = Make(name, WallMiddle(i, j, side), parent, "door");
        bool upright = side == 'e' || side == 'w';
        // East and west doorways take one piece unless split; north and south doorways always take
        // two.
        int pieces = upright && !split ? 1 : 2;
        for (int k = 0; k < pieces; k++)
        {
            // Two pieces sit 0.25 either side of the gap's middle and together fill its one unit.
            float shift = pieces == 1 ? 0f : (k == 0 ? -0.25f : 0.25f);
            GameObject piece = Make("door_piece", doorway.transform.position + (upright ? new Vector3(0f, shift) : new Vector3(shift, 0f)), doorway, "wall");
            if (upright)
            {
                // Each piece has the full wall thickness of 2; a single piece fills the whole
                // 1-unit gap, and split pieces fill half of it each.
                Box(piece, 2f, pieces == 1 ? 1f : 0.5f, opened);
            }
            else
            {
                Box(piece, 0.5f, 2f, opened);
            }
            // Both the trigger state and the sprite follow opened, so an open door is passable and
            // a closed one is solid.
            Look(piece, opened ? "door_open" : "door_closed");
            DoorController door = piece.AddComponent<DoorController>();
            door.opened_door_image = Art("door_open");
            door.closed_door_image = Art("door_closed");
            door.door_open_sound = Sound("door");
            door.opened = opened;
        }
        return doorway;
    }

    // The room's trigger covers its floor; what it spawns and shows are its children.
    static GameObject Room(string name, int i, int j)
    {
        GameObject room = Make(name, RoomCentre(i, j));
        // The unit box below, scaled 12 by 7, covers the floor inside the walls. For room (1, 0)
        // that gives x 17.5 to 29.5 and y 1.5 to 8.5.
        room.transform.localScale = new Vector3(12f, 7f, 1f);
        Box(room, 1f, 1f, true);
        RoomTrigger trigger = room.AddComponent<RoomTrigger>();
        trigger.spawnEffect = spawn_effect;
        trigger.enemiesDefeatedSound = Sound("secret");
        trigger.dialogueSound = Sound("text");
        return room;
    }

    static GameObject Foe<T>(string name, Vector3 position, int health, GameObject room) where T : MovementBase
    {
        GameObject foe = Make(name, position, room, "enemy");
        Body(foe, false);
        Box(foe, 0.8f, 0.8f, true);
        // The sprite is named after the foe, so Octorok1 gets its own sprite name.
        Look(foe, name);
        T movement = foe.AddComponent<T>();
        // Only grid walkers get the half-second pace; other movements keep their own settings.
        if (movement is RandomMovementOnGrid)
        {
            (movement as RandomMovementOnGrid).secondsBetweenMoves = 0.5f;
        }
        Health(foe, health);
        Enemy enemy = foe.AddComponent<Enemy>();
        enemy.deathEffect = death_effect;
        enemy.dropRate = 0.5f;
        // The three chances add up to 1 (0.3 + 0.5 + 0.2).
        enemy.dropChances = new float[] { 0.3f, 0.5f, 0.2f };
        enemy.item_heart = heart;
        enemy.item_rupee = rupee;
        enemy.item_bomb = bomb;
        // A foe in a room starts inactive; only one made without a room, like the Custom boss,
        // starts active.
        foe.SetActive(room == null);
        return foe;
    }

    static GameObject Boss<T>(Vector3 position, GameObject room) where T : AquamentusMovement
    {
        // Every boss is named Aquamentus and has 6 health; T may be AquamentusMovement or a
        // subclass such as CustomAquamentusMovement.
        GameObject boss = Foe<T>("Aquamentus", position, 6, room);
        boss.AddComponent<LocalPositionTracker>();
        T movement = boss.GetComponent<T>();
        movement.movementSpeed = 1f;
        movement.FireballBarrage = fireball_barrage;
        movement.idle1 = Art("aquamentus_idle_1");
        movement.idle2 = Art("aquamentus_idle_2");
        movement.attack1 = Art("aquamentus_attack_1");
        movement.attack2 = Art("aquamentus_attack_2");
        movement.idle_sound = Sound("boss_roar");
        boss.GetComponent<Enemy>().stunnable = false;
        return boss;
    }

    static void BladeTrap(string name, Vector3 position, GameObject room)
    {
        GameObject trap = Make(name, position, room, "enemy");
        Body(trap, true);
        Box(trap, 0.8f, 0.8f, true);
        Look(trap, "blade_trap");
        // A grid fine enough to leave it flush in its corner.
        trap.AddComponent<MovementBase>().gridSize = 0.1f;
        Health(trap, 1);
        trap.AddComponent<Enemy>().obstacle = true;
        trap.GetComponent<Enemy>().stunnable = false;
        BladeTrapMovement lunge = trap.AddComponent<BladeTrapMovement>();
        lunge.distanceHorizontal = 5f;
        lunge.distanceVertical = 6f;
        // Traps start switched off, like the foes in a room.
        trap.SetActive(false);
    }

    static PushableBlock Block(Vector3 position, GameObject room)
    {
        // The block is tagged wall and is solid, so it blocks like the walls do.
        GameObject block = Make("block", position, room, "wall");
        Box(block, 1f, 1f, false);
        Look(block, "block");
        PushableBlock push = block.AddComponent<PushableBlock>();
        push.pushing_sound = Sound("secret");
        return push;
    }

    static void Stairs(Vector3 position, Vector3 destination, Vector3 room_centre)
    {
        GameObject stairs = Make("stairs", position);
        Box(stairs, 1f, 1f, true);
        Look(stairs, "stairs");
        Teleporter teleporter = stairs.AddComponent<Teleporter>();
        teleporter.player_destination = destination;
        // This is the same (0, 2, −10) offset as MainCamera, so the camera lands where that room's
        // camera would stand.
        teleporter.camera_destination = room_centre + new Vector3(0f, 2f, -10f);
        teleporter.walk_after_tp = true;
    }

    static void Dialogue(string words, Vector3 position, GameObject room)
    {
        GameObject dialogue = Make("dialogue", position, room, "dialogue");
        dialogue.AddComponent<TextMesh>().text = words;
        dialogue.SetActive(false);
    }

    static GameObject Boomerang(GameObject boomerang)
    {
        Item(boomerang, "boomerang");
        Body(boomerang, false);
        boomerang.AddComponent<LocalPositionTracker>();
        boomerang.AddComponent<AudioSource>().clip = Sound("boomerang");
        boomerang.AddComponent<BoomerangController>();
        return boomerang;
    }

    static GameObject Missile(string name, bool is_sword, GameObject burst)
    {
        GameObject missile = Host.Prefab(name);
        missile.tag = "weapon";
        Box(missile, 0.5f, 0.5f, true);
        Look(missile, name);
        Body(missile, true);
        missile.AddComponent<LocalPositionTracker>();
        ThrownSwordController flight = missile.AddComponent<ThrownSwordController>();
        flight.isSword = is_sword;
        flight.speed = 10f;
        flight.normal = Art(name);
        // The white sprite's name is the missile's name plus _white, for example arrow_white.
        flight.white = Art(name + "_white");
        flight.sword_explosion = burst;
        // One burst prefab serves both fields, whichever kind the missile is.
        flight.bow_explosion = burst;
        return missile;
    }

    static GameObject Item(GameObject item, string tag)
    {
        item.tag = tag;
        Box(item, 0.8f, 0.8f, true);
        // The sprite is named after the object, for example rupee.
        Look(item, item.name);
        return item;
    }

    static void Health(GameObject obj, int health)
    {
        HasHealth hp = obj.AddComponent<HasHealth>();
        // Enemies start at full health, with the shared enemy hurt and death clips.
        hp.health = health;
        hp.maxHealth = health;
        hp.hurt_sound = Sound("enemy_hurt");
        hp.death_sound = Sound("enemy_die");
    }

    static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged")
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        if (parent != null)
        {
            // The parent is set first and the position second. Because position is in world space,
            // the object lands on the given point wherever its parent is.
            obj.transform.SetParent(parent.transform);
        }
        obj.transform.position = position;
        return obj;
    }

    static GameObject Ui(string name, GameObject parent)
    {
        // This makes a RectTransform object with no position set, used for the canvas and HUD
        // parts.
        GameObject obj = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            obj.transform.SetParent(parent.transform);
        }
        return obj;
    }

    static BoxCollider Box(GameObject obj, float width, float height, bool trigger)
    {
        BoxCollider box = obj.AddComponent<BoxCollider>();
        // The box is 1 deep on z; width and height are in world units before any scaling.
        box.size = new Vector3(width, height, 1f);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody Body(GameObject obj, bool kinematic)
    {
        Rigidbody rb = obj.AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        return rb;
    }

    static SpriteRenderer Look(GameObject obj, string sprite)
    {
        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        sr.sprite = Art(sprite);
        return sr;
    }

    static Sprite Art(string name)
    {
        // Each call makes a new sprite, so two uses of one name share the name but not the object;
        // Program compares sprite names.
        return new Sprite(name);
    }

    static AudioClip Sound(string name)
    {
        return new AudioClip(name);
    }
}
