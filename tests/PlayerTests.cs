/*
 * Checks pickups, the cap on counts, damage and invincibility, death and the scene reload, the
 * low-health warning, the number-key cheats and the HUD. Each test reads game state through Play
 * and the Host.ClipsPlayed list. The low-health test clears that list first so only new sounds
 * count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalkingOverPickupsCollectsThemAndTheBowTakesATwoSecondPose()
    {
        Play.Load("Dungeon");
        HasInventory inventory = Play.Get<HasInventory>("Player");
        Play.Get<HasHealth>("Player").health = 3;
        // Walking north from the start raises health from 3 to 5 and collects one key.
        Play.Keys(1.3f, KeyCode.UpArrow);
        Assert.Equal(5, Play.Get<HasHealth>("Player").health);
        Assert.Equal(1, inventory.keys);

        Play.Put("Player", 39.5f, 2f);
        // The walk west from (39.5, 2) brings rupees to 3 and puts the boomerang in weapon slot 1.
        Play.Keys(1.4f, KeyCode.LeftArrow);
        Assert.Equal(3, inventory.rupees);
        Assert.Equal("boomerang", inventory.GetItemName(1));

        Play.Put("Player", 40.5f, 2f);
        // The walk east gives two bombs and puts the bow in slot 3. Taking the bow freezes the
        // player in the holding sprite.
        Play.Keys(0.8f, KeyCode.RightArrow);
        Assert.Equal(2, inventory.bombs);
        Assert.Equal("bow", inventory.GetItemName(3));
        Assert.False(Play.Get<ArrowKeyMovement>("Player").canMove);
        Assert.Equal("link_holding_item", Play.Get<SpriteRenderer>("Player").sprite.name);
        // The pose still holds after 1.5 s and ends within 0.5 s more, by which time the bow
        // object has been removed.
        Host.Run(1.5f);
        Assert.False(Play.Get<ArrowKeyMovement>("Player").canMove);
        Host.Run(0.5f);
        Assert.True(Play.Get<ArrowKeyMovement>("Player").canMove);
        Assert.Null(Play.Find("bow"));
    }

    [Fact]
    public void CountsStopAtNinetyNineAndTheItemIsStillUsedUp()
    {
        Play.Load("Dungeon");
        HasInventory inventory = Play.Get<HasInventory>("Player");
        inventory.rupees = 99;
        inventory.keys = 99;
        inventory.bombs = 99;
        Play.Keys(1.3f, KeyCode.UpArrow);
        Play.Put("Player", 39.5f, 2f);
        Play.Keys(0.6f, KeyCode.LeftArrow);
        Play.Put("Player", 41.5f, 2f);
        // With every count at 99 the pickups are still taken, as the key object's absence shows,
        // but no count goes past 99.
        Assert.Equal(99, inventory.rupees);
        Assert.Equal(99, inventory.keys);
        Assert.Equal(99, inventory.bombs);
        Assert.Null(Play.Find("key"));
        Assert.Equal(1, Play.Count("rupee"));
    }

    [Fact]
    public void AHitHurtsKnocksBackAndGivesAWhileOfInvincibility()
    {
        Play.Load("Dungeon");
        HasHealth hp = Play.Get<HasHealth>("Player");
        // A hit from (-1, 0.5) takes one health, makes the player invincible, takes away control
        // and pushes the player west of x 39 from the start at 39.5.
        hp.AlterHealth(-1, new Vector3(-1f, 0.5f));
        Host.Run(0.1f);
        Assert.Equal(5, hp.health);
        Assert.True(hp.invincible);
        Assert.False(Play.Get<ArrowKeyMovement>("Player").canControl);
        Assert.True(Play.Find("Player").transform.position.x < 39f);

        // A second hit during invincibility changes nothing. Within one more second invincibility
        // ends and control returns.
        hp.AlterHealth(-1, new Vector3(-1f, 0f));
        Assert.Equal(5, hp.health);
        Host.Run(1f);
        Assert.False(hp.invincible);
        Assert.True(Play.Get<ArrowKeyMovement>("Player").canControl);
    }

    [Fact]
    public void AKillingHitEndsTheGameWithASpinAndTheSceneReloads()
    {
        Play.Load("Dungeon");
        GameObject player = Play.Find("Player");
        // Six damage from full health kills the player. Half a second later the player is still at
        // the start (39.5, 2) despite the push, the game is over, attacks are off and the death
        // clip has played.
        player.GetComponent<HasHealth>().AlterHealth(-6, new Vector3(1f, 0f));
        Host.Run(0.5f);
        Assert.Equal(new Vector3(39.5f, 2f), player.transform.position);
        Assert.True(player.GetComponent<PlayerController>().game_over);
        Assert.False(player.GetComponent<AttackController>().canAttack);
        Assert.Contains("link_die", Host.ClipsPlayed);

        // At 2.5 s the old player still exists. By 3.5 s it is destroyed by the reload, and the
        // new Player has the full 6 health.
        Host.Run(2f);
        Assert.True(player != null);
        Host.Run(1f);
        Assert.True(player == null);
        Assert.Equal(6, Play.Get<HasHealth>("Player").health);
    }

    [Fact]
    public void LowHealthWarnsAndKeyOneTogglesGodMode()
    {
        Play.Load("Dungeon");
        HasHealth hp = Play.Get<HasHealth>("Player");
        hp.health = 2;
        Host.ClipsPlayed.Clear();
        Host.Run(1f);
        // At health 2 the warning clip plays three or four times in one second.
        Assert.InRange(Host.ClipsPlayed.FindAll(c => c == "low_health").Count, 3, 4);

        // Key 1 turns on god mode, fills bombs and keys to 99 and blocks damage. Pressing it again
        // turns invincibility off.
        Play.Keys(0.1f, KeyCode.Alpha1);
        Assert.True(Play.Get<PlayerController>("Player").god_mode);
        Assert.Equal(99, Play.Get<HasInventory>("Player").bombs);
        Assert.Equal(99, Play.Get<HasInventory>("Player").keys);
        hp.AlterHealth(-1);
        Assert.Equal(2, hp.health);
        Play.Keys(0.1f, KeyCode.Alpha1);
        Assert.False(hp.invincible);
    }

    [Fact]
    public void KeyFourSwapsTheDungeonAndCustomScenes()
    {
        Play.Load("Dungeon");
        // Key 4 swaps to Custom, which has Player1, and then back to Dungeon, which has none.
        Play.Keys(0.1f, KeyCode.Alpha4);
        Assert.Equal("Custom", SceneManager.GetActiveScene().name);
        Assert.NotNull(Play.Find("Player1"));
        Play.Keys(0.1f, KeyCode.Alpha4);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.Null(Play.Find("Player1"));
    }

    [Fact]
    public void HudShowsCountsTheBWeaponGodModeAndHearts()
    {
        Play.Load("Dungeon");
        UIController ui = Play.Get<UIController>("panel");
        // At load the rupee text reads 0, and neither the B weapon icon nor the god mode text is
        // shown.
        Assert.Equal("0", ui.rupee_text.text);
        Assert.False(ui.second_weapon_icon.gameObject.activeSelf);
        Assert.False(ui.godmode_text.gameObject.activeSelf);

        HasInventory inventory = Play.Get<HasInventory>("Player");
        inventory.rupees = 7;
        inventory.bombs = 5;
        inventory.keys = 2;
        inventory.available_weapons.Add(new Weapon("bomb", 1));
        Play.Get<HasHealth>("Player").health = 3;
        // One step is enough for the HUD to show the new counts and the bomb as the B weapon.
        Host.Step();
        Assert.Equal(new[] { "7", "5", "2" }, new[] { ui.rupee_text.text, ui.bomb_text.text, ui.key_text.text });
        Assert.Equal("bomb_icon", ui.second_weapon_icon.sprite.name);
        Play.Keys(0.1f, KeyCode.Alpha1);
        Assert.True(ui.godmode_text.gameObject.activeSelf);
        Transform hearts = Play.Find("heart_ui").transform;
        // At health 3 the heart row has three hearts. The second heart's fill image is at 0.5 and
        // the third's at 1.
        Assert.Equal(3, hearts.childCount);
        Assert.Equal(0.5f, hearts.GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount);
        Assert.Equal(1f, hearts.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount);
    }
}
