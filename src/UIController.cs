/*
 * Mirrors a player's inventory, health and god mode state onto the UI. Start builds the heart
 * icons under the heart_ui object and fills them. Update refreshes the counters, weapon icons, god
 * mode text and hearts each frame. Hearts are created once, so a later maxHealth change does not
 * alter their number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public HasHealth hashealth;
    public HasInventory inventory;
    public PlayerController playerController;
    public Text rupee_text;
    public Text bomb_text;
    public Text key_text;
    public Text godmode_text;

    public Image sword_image;
    public Image second_weapon_icon;
    public Sprite bow_image;
    public Sprite bomb_image;
    public Sprite boomerang_image;

    public GameObject heartPrefab;
    private GameObject[] hearts; 
    private Vector3 heart_init_pos = new Vector3(160f, 220f, 0f);
    private int heart_num;

    // Start is called before the first frame update
    void Start()
    {
        // Creation must come first, because HeartObjectUpdate indexes the hearts array.
        HeartObjectCreate();
        HeartObjectUpdate(hashealth.health);
    }

    // Update is called once per frame
    void Update()
    {
        // Without an inventory or icon, nothing below refreshes this frame, hearts included.
        if (inventory == null || second_weapon_icon == null)
        {
            return;
        }
        if (rupee_text != null)
        {
            rupee_text.text = inventory.rupees.ToString();
        }
        if (bomb_text != null)
        {
            bomb_text.text = inventory.bombs.ToString();
        }
        if (key_text != null)
        {
            key_text.text = inventory.keys.ToString();
        }
        // The sword image is only ever switched on here, never off.
        if (sword_image != null && 
        inventory.GetItemName(inventory.active_weapon_a_index) == "sword")
        {
            sword_image.gameObject.SetActive(true);
        }

        // The item name in the B weapon slot picks the icon sprite. Any other name hides the icon.
        if (inventory.GetItemName(inventory.active_weapon_b_index) == "bow")
        {
            second_weapon_icon.sprite = bow_image;
            second_weapon_icon.gameObject.SetActive(true);
        }
        else if (inventory.GetItemName(inventory.active_weapon_b_index) == "bomb")
        {
            second_weapon_icon.sprite = bomb_image;
            second_weapon_icon.gameObject.SetActive(true);
        }
        else if (inventory.GetItemName(inventory.active_weapon_b_index) == "boomerang")
        {
            second_weapon_icon.sprite = boomerang_image;
            second_weapon_icon.gameObject.SetActive(true);
        }
        else
        {
            second_weapon_icon.gameObject.SetActive(false);
        }
        godmode_text.gameObject.SetActive(playerController.god_mode);

        HeartObjectUpdate(hashealth.health);
    }

    void HeartObjectCreate()
    {
        // Integer division gives one heart per two health. A maxHealth of 7 makes 3 hearts, so the
        // odd point has no icon.
        heart_num = hashealth.maxHealth / 2;
        hearts = new GameObject[heart_num];
        for (int i = 0; i < heart_num; i++)
        {
            hearts[i] = Instantiate(heartPrefab, heart_init_pos, Quaternion.identity);
            hearts[i].transform.SetParent(GameObject.Find("heart_ui").transform);
            // Hearts sit 25 units apart along x, starting at local (160, 220).
            hearts[i].transform.localPosition = new Vector3(heart_init_pos.x + i * 25,
            heart_init_pos.y, heart_init_pos.z);
            // Scale is reset after parenting so each heart ends at unit scale in the parent's
            // space.
            hearts[i].transform.localScale = new Vector3(1f,1f,1f);
        }
    }

    /// <summary>
    /// Each heart takes up to two points and sets its child Image's fill: 0 for two points, 0.5 for
    /// one, 1 for none. With hp 5 and 4 hearts, the fills are 0, 0, 0.5, 1.
    /// </summary>
    void HeartObjectUpdate(int hp)
    {
        for (int i = 0; i < heart_num; i++)
        {
            if (hp >= 2)
            {
                hearts[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 0f;
                hp -= 2;
            }
            else if (hp == 1)
            {
                hearts[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 0.5f;
                hp -= 1;
            }
            else
            {
                hearts[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 1f;
            }
        }
    }

}
