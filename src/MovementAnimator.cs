using UnityEngine;

/// <summary>
/// Plays frames for the current facing. The timer advances only while walking, so standing still
/// holds the current frame.
/// </summary>
public class MovementAnimator : MonoBehaviour
{
    [System.Serializable]
    private class DirectionAnimation
    {
        public Sprite[] sprites;
        /// <summary>
        /// Lets one sprite serve two directions through flipX.
        /// </summary>
        public bool[] flipped;//same size as sprites
    }

    /// <summary>
    /// Indexed by FaceDirectionIndex: Left, Right, Up, Down.
    /// </summary>
    [SerializeField] DirectionAnimation[] characterSprite;
    [SerializeField] float animationFPS = 4f; //4 frames per second

    public FaceDirection faceDirection;

    float timer = 0;
    ArrowKeyMovement movement;
    SpriteRenderer spriteRenderer;
    Attack attack;
    Knockback knockback; //override animation when knocked

    // Start is called before the first frame update
    void Start()
    {
        faceDirection = FaceDirection.Down;
        movement = GetComponent<ArrowKeyMovement>();
        spriteRenderer = GetComponent< SpriteRenderer>();
        attack = GetComponent<Attack>();
        knockback = GetComponent<Knockback>();
    }

    private void FixedUpdate()
    {
        //if knockback
        if(knockback.IsKnocked())
        {
            //don't update
            return;
        }

        //animate moving
        Vector2 dir = movement.GetWalkNormalized();
        if (dir.magnitude > 0 && !attack.GetIsAttacking())
        {
            // The timer advances in FixedUpdate; Update only reads it.
            timer += Time.fixedDeltaTime;

            FaceDirection curDir = FaceDirectionUtil.GetNearestFaceDirection(dir);

            if (curDir != faceDirection)
            {
                // Turning restarts the animation from frame 0.
                timer = 0; //restart animation from frame 0
                faceDirection = curDir;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        //if knockback
        if (knockback.IsKnocked())
        {
            //don't process Update()
            return;
        }

        //animate moving
        if (!attack.GetIsAttacking())
        {
            DirectionAnimation animation = characterSprite[FaceDirectionUtil.FaceDirectionIndex(faceDirection)];

            // At 4 fps, a timer of 1.3 s gives frame 5, which wraps to index 1 with four sprites.
            int inFrame = Mathf.FloorToInt(timer * animationFPS) % animation.sprites.Length;

            spriteRenderer.sprite = animation.sprites[inFrame];
            spriteRenderer.flipX = animation.flipped[inFrame];            
        }
    }


    public FaceDirection GetFaceDirection()
    {
        return faceDirection;
    }
}
