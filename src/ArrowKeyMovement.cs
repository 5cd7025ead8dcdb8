using UnityEngine;

public class ArrowKeyMovement : MovementBase
{
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

	public bool grid_base_open = true;

	// Update is called once per frame
	void Update()
    {
        // Cannot control, do nothing.
        if (!canControl) return;

		// Grab the input from the player
		Vector2 input = GetInput();

        if (canMove)
        {
			// Input is a Vector2, so z velocity is always zero.
			rb.velocity = input * movementSpeed;
		}
		else
        {
			rb.velocity = Vector2.zero;
		}
		

        if (input != Vector2.zero && grid_base_open)
        {
            // Snaps the cross axis onto the grid while moving, so the player stays in a lane.
            Update_to_Grid(input);
        }

        // Facing only changes on non-zero input, so the last direction is kept when idle.
        if (input.x < 0f)
        {
            direction = 'w';
        }
        else if (input.x > 0f)
        {
            direction = 'e';
        }
        else if (input.y > 0f)
        {
            direction = 'n';
        }
        else if (input.y < 0f)
        {
            direction = 's';
        }
    }

    // Calculates the player's desired direction
    private Vector2 GetInput()
    {
        float movement_x = Input.GetAxisRaw("Horizontal");
        float movement_y = Input.GetAxisRaw("Vertical");
        // Prioritize moving along horizontal axis
        if (Mathf.Abs(movement_x) > 0f)
        {
            movement_y = 0f;
        }
        return new Vector2(movement_x, movement_y);
    }
}
