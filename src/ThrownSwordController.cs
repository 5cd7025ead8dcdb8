/*
 * A flickering projectile placed and rotated at Start according to directionChar, then moved each
 * frame by direction times speed. It ends when it touches a collider tagged "enemy", or when
 * LocalPositionTracker reports it outside the room bounds at a non-zero local position. Ending
 * spawns either four SwordExplosion pieces or one bow_explosion, depending on isSword, and
 * destroys the projectile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrownSwordController : MonoBehaviour
{
    public char directionChar = 'n';
    public Vector3 direction = Vector3.zero;
    public float speed = 1;
    private SpriteRenderer sr;
    public Sprite normal;
    public Sprite white;
    public bool isSword = true;

    /// <summary>
    /// Set before Destroy so the Update and trigger paths cannot both spawn explosions before the
    /// object is removed at frame end; it also ends the Flash loop.
    /// </summary>
    private bool hit = false;

    public GameObject sword_explosion;
    public GameObject bow_explosion;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        // Any character other than n, e, s or w leaves position and rotation unchanged; direction
        // is not altered here.
        switch (directionChar)
        {
            case 'n':
                gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(-0.09f, 0.39f, 0), Quaternion.Euler(0, 0, 180));
                break;
            case 'e':
                gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(0.34f, -0.06f, 0), Quaternion.Euler(0, 0, 90));
                break;
            case 's':
                gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(0.05f, -0.35f, 0), Quaternion.identity);
                break;
            case 'w':
                gameObject.transform.SetPositionAndRotation(gameObject.transform.position + new Vector3(-0.34f, -0.06f, 0), Quaternion.Euler(0, 0, -90));
                break;
        }
        StartCoroutine(Flash());
    }
    private void Update()
    {
        // While getLocalPos returns exactly Vector3.zero, no explosion occurs even if inRoomBounds
        // is false.
        if (!hit && GetComponent<LocalPositionTracker>().inRoomBounds() == false && GetComponent<LocalPositionTracker>().getLocalPos() != Vector3.zero)
        {
            if (isSword)
            {
                SwordExplode();
            }
            else
            {
                BowExplode();
            }
        }
        transform.position += direction * speed * Time.deltaTime;
    }

    IEnumerator Flash()
    {
        // hit is checked only after a full white and normal cycle, so up to 0.06 seconds of
        // flicker can follow it.
        while (!hit)
        {
            sr.sprite = white;
            yield return new WaitForSeconds(0.03f);
            sr.sprite = normal;
            yield return new WaitForSeconds(0.03f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!hit && other.gameObject.CompareTag("enemy"))
        {
            if (isSword)
            {
                SwordExplode();
            }
            else
            {
                BowExplode();
            }
        }
    }

    private void SwordExplode()
    {
        hit = true;
        // Each piece is placed 0.25 left or right and 0.3 up or down of the projectile and moves
        // diagonally away from it. Top-left keeps the sprite as is. Bottom-left is flipped
        // vertically. Top-right combines a 180° turn with flipY, which mirrors it horizontally.
        // Bottom-right's 180° turn alone mirrors both axes.
        GameObject topLeft = Instantiate(sword_explosion, gameObject.transform.position + new Vector3(-0.25f, 0.3f, 0), Quaternion.identity);
        topLeft.GetComponent<SwordExplosion>().direction = new Vector3(-1, 1, 0);

        GameObject bottomLeft = Instantiate(sword_explosion, gameObject.transform.position + new Vector3(-0.25f, -0.3f, 0), Quaternion.identity);
        bottomLeft.GetComponent<SwordExplosion>().direction = new Vector3(-1, -1, 0);
        bottomLeft.GetComponent<SpriteRenderer>().flipY = true;

        GameObject topRight = Instantiate(sword_explosion, gameObject.transform.position + new Vector3(0.25f, 0.3f, 0), Quaternion.Euler(0, 0, 180));
        topRight.GetComponent<SwordExplosion>().direction = new Vector3(1, 1, 0);
        topRight.GetComponent<SpriteRenderer>().flipY = true;

        GameObject bottomRight = Instantiate(sword_explosion, gameObject.transform.position + new Vector3(0.25f, -0.3f, 0), Quaternion.Euler(0, 0, 180));
        bottomRight.GetComponent<SwordExplosion>().direction = new Vector3(1, -1, 0); 
        Destroy(gameObject);
    }

    private void BowExplode()
    {
        hit = true;
        Instantiate(bow_explosion, gameObject.transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
