using System;
using UnityEngine;
/// <summary>
/// GetNearestFaceDirection walks these values in declaration order, so reordering them changes
/// which direction wins a tie.
/// </summary>
public enum FaceDirection { Left, Right, Up, Down}

/// <summary>
/// Drives the animator blend tree while walking and shows a fixed idle sprite when standing still.
/// </summary>
public class InputToAnimator : MonoBehaviour
{
    ArrowKeyMovement arrowKeyMovement;          //to find out if walking
    //for animator
    Animator animator;
    FaceDirection direction;
    Attack attack;
    SpriteRenderer renderer;
    /// <summary>
    /// Indexed Right, Up, Left, Down, which is not FaceDirection order. It needs at least four
    /// entries.
    /// </summary>
    public Sprite[] idle;


    // Start is called before the first frame update
    void Start()
    {
        //get components attached to game object
        animator = GetComponent<Animator>();
        arrowKeyMovement = GetComponent<ArrowKeyMovement>();
        attack = GetComponent<Attack>();
        renderer = GetComponent<SpriteRenderer>();

        // Without ArrowKeyMovement, Update does nothing.
        if (arrowKeyMovement == null)
        {
            Debug.LogWarning("Warning: game object is missing ArrowKeyMovement component");
        }
    }

    // Update is called once per frame
    void Update()
    {
        //update the switch state variables 
        if (arrowKeyMovement != null)
        {
            Vector2 vector = arrowKeyMovement.GetWalkNormalized();

            //if player is walking and not attacking use animator
            if(!attack.GetIsAttacking() && vector != Vector2.zero)
            {
                // Turned back on here because the idle and attacking branches switch it off.
                animator.enabled = true;
                //set set blend tree inputs
                animator.SetFloat("horizontal_input", vector.x);
                animator.SetFloat("vertical_input", vector.y);
            }
            else if (!attack.GetIsAttacking() && vector == Vector2.zero)
            {
                //if player is not attacking
                animator.enabled = false;
                //if player is not walking change sprite to idle
                renderer.sprite = direction switch
                {
                    FaceDirection.Left => idle[2],
                    FaceDirection.Right => idle[0],
                    FaceDirection.Up => idle[1],
                    FaceDirection.Down => idle[3],
                    _ => throw new System.NotImplementedException(),
                };
            }
            else
            {
                // While attacking, the animator is off and the current sprite is left untouched.
                animator.enabled = false;
            }

            //update the direction that its looking
            if (vector.x > 0)
            {
                direction = FaceDirection.Right;
            }
            else if (vector.x < 0)
            {
                direction = FaceDirection.Left;
            }
            else if (vector.y > 0)
            {
                direction = FaceDirection.Up;
            }
            else if (vector.y < 0)
            {
                direction = FaceDirection.Down;
            }
        }
    }

    public FaceDirection GetFaceDirection()
    {
        return direction;        
    }
}
