/*
 * Base class for grid-locked movers. It holds speed, facing and the canMove/canControl flags that
 * other components switch, and it snaps the rigidbody onto a grid of size gridSize.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MovementBase : MonoBehaviour
{
    public float gridSize = 1f;

    protected Rigidbody rb;

    protected char[] dirs = { 'n', 'e', 's', 'w' };

    public char direction = 'n';
    
    public bool canMove = true;

	public bool canControl = true;

	public float movementSpeed = 4;

	void Start()
    {
        rb = GetComponent<Rigidbody>();
        Update_to_Grid(Vector2.zero);
    }

    // Update positions to be grid locked.
    protected void Update_to_Grid(Vector2 current_input)
    {
        // Moving along one axis snaps only the other axis. With gridSize 1 and y = 3.7, offset is
        // 0.7, which becomes -0.3, so y becomes 4. Adding gridSize before the second modulo keeps
        // negative positions in range, so y = -0.3 also snaps to 0.
        float offset = 0;
        if (Mathf.Abs(current_input.x) > 0f)
        {
            offset = (rb.position.y % gridSize + gridSize) % gridSize;
            if (offset > gridSize / 2f)
            {
                offset -= gridSize;
            }
            rb.position = new Vector3(rb.position.x, rb.position.y - offset, rb.position.z);
        }
        else if (Mathf.Abs(current_input.y) > 0f)
        {
            offset = (rb.position.x % gridSize + gridSize) % gridSize;
            if (offset > gridSize / 2f)
            {
                offset -= gridSize;
            }
            rb.position = new Vector3(rb.position.x - offset, rb.position.y, rb.position.z);
        }
        else
        {
            // With no input both axes are rounded; this two-argument constructor sets z to 0.
            rb.position = new Vector3(roundToNearestGrid(rb.position.x), roundToNearestGrid(rb.position.y));
        }
    }

    // Utility function for Update_to_Grid.
    private float roundToNearestGrid(float n)
    {
        return Mathf.Round(n * (1f / gridSize)) / (1f / gridSize);
    }

	protected bool isAlignedToGrid(Vector3 position)
	{
		float xOffset = Mathf.Abs(position.x) % gridSize;
		float yOffset = Mathf.Abs(position.y) % gridSize;
		// Aligned means each absolute coordinate is within 0.15 of a grid line; the 0.15 and 0.85
		// bounds are fixed and do not scale with gridSize.
		if ((xOffset < 0.15 || xOffset > 0.85) && (yOffset < 0.15 || yOffset > 0.85))
        {
			return true;
		}
		return false;
	}
}
