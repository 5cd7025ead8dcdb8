/*
 * Converts between the direction chars n, e, s and w and unit vectors in the x/y plane. The
 * reverse conversions keep the larger of x and y, send ties to the vertical axis and ignore z. A
 * zero x/y vector gets its own result.
 */
using UnityEngine;

public class Utilities : MonoBehaviour
{
    // Animator "direction" values, in the order of MovementBase's dirs.
    public enum AnimationDirection { DIR_NORTH, DIR_EAST, DIR_SOUTH, DIR_WEST }

    /// <summary>
    /// Any other char, 'a' included, maps to the zero vector.
    /// </summary>
    public static Vector3 directionCharToVec(char c)
    {
        switch (c)
        {
            case 'n':
                return new Vector3(0f, 1f, 0f);
            case 'e':
                return new Vector3(1f, 0f, 0f);
            case 's':
                return new Vector3(0f, -1f, 0f);
            case 'w':
                return new Vector3(-1f, 0f, 0f);
            default:
                return Vector3.zero;
        }
    }

    public static char vecToDirectionChar(Vector3 dir)
    {

        // Zero x and y give 'a'. Otherwise (0.6, -0.8) gives 's', and the tie (1, 1) gives 'n'.
        if (Mathf.Abs(dir.x) == 0f && Mathf.Abs(dir.y) == 0f)
        {
            return 'a';
        }
        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            if (dir.x > 0f)
            {
                return 'e';
            }
            else
            {
                return 'w';
            }
        }
        else
        {
            if (dir.y > 0f)
            {
                return 'n';
            }
            else
            {
                return 's';
            }
        }
    }

    /// <summary>
    /// This uses the same axis rule as vecToDirectionChar but returns a unit vector. For example,
    /// (-3, 2, 5) gives (-1, 0, 0).
    /// </summary>
    public static Vector3 cardinalize_dir(Vector3 dir)
    {
        if (Mathf.Abs(dir.x) == 0f && Mathf.Abs(dir.y) == 0f)
        {
            return Vector3.zero;
        }
        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            if (dir.x > 0f)
            {
                return new Vector3(1f, 0f, 0f);
            }
            else
            {
                return new Vector3(-1f, 0f, 0f);
            }
        }
        else
        {
            if (dir.y > 0f)
            {
                return new Vector3(0f, 1f, 0f);
            }
            else
            {
                return new Vector3(0f, -1f, 0f);
            }
        }
    }
}
