/*
 * Drives one of two player characters with a Rigidbody2D: FixedUpdate moves and jumps it only
 * while the game state is Playing and SwitchButtonController's playerID matches this character's
 * playerID. An inactive character loses horizontal speed and shows Idle. State changes go through
 * the MyState setter, which fires the matching Animator trigger only when the state changes.
 * Trigger callbacks record a respawn position while the character stands on ground and kill it on
 * a trap whose CheckDeath accepts it. Reborn returns it to that position, and the finish methods
 * call into GameController.
 */
using UnityEngine;

namespace Fireboy
{
    public class CharacterController : MonoBehaviour
    {
        [SerializeField] private string playerID;
        [SerializeField] private float walkingSpeed;
        [SerializeField] private float jumpSpeed;
        [SerializeField] private float gravityFall;
        [SerializeField] private float multipleSpeedFall;
        [SerializeField] private LayerMask groundLayer;
        [SerializeField] private CharacterState myState;
        [SerializeField] private Transform m_GroundCheck;
        private bool m_Grounded;
        /// <summary>
        /// Radius of the circle around m_GroundCheck that is tested against groundLayer each
        /// physics step.
        /// </summary>
        [SerializeField] private float k_GroundedRadius;
        private Rigidbody2D rigi;
        private Animator anim;
        /// <summary>
        /// Assigning the current state again is ignored, so the Animator trigger is not re-fired
        /// every step while a state holds.
        /// </summary>
        public CharacterState MyState
        {
            get
            {
                return myState;
            }
            set
            {
                if (myState != value)
                {
                    myState = value;
                    UpdateState();
                }
            }
        }
        private InputManager linkedInputManager;
        private Vector2 lastPos;
        /// <summary>
        /// Countdown that throttles lastPos updates in OnTriggerStay2D; the first wait is 0.3 s,
        /// and later waits use timeForUpdateLastPosition.
        /// </summary>
        private float delayTimeForUpdateLastPosition = 0.3f;
        private float timeForUpdateLastPosition = 0.2f;
        private Vector2 movementOnEditor = Vector2.zero;
        void Start()
        {
            rigi = GetComponent<Rigidbody2D>();
            anim = GetComponent<Animator>();
            linkedInputManager = InputManager.Instance;
        }

        /// <summary>
        /// Unity calls OnEnable before Start on the first enable, so anim is still null then and
        /// UpdateState fires no trigger.
        /// </summary>
        void OnEnable()
        {
            MyState = CharacterState.Idle;
        }
        
        void UpdateState()
        {
            if (anim == null)
            {
                return;
            }
            switch (MyState)
            {
                case CharacterState.Idle:
                    {
                        anim.SetTrigger(Define.IdleCharacterParameterName);
                        break;
                    }
                case CharacterState.Jump:
                    {
                        anim.SetTrigger(Define.JumpCharacterParameterName);
                        break;
                    }
                case CharacterState.Win:
                    {
                        anim.SetTrigger(Define.WinCharacterParameterName);
                        break;
                    }
                case CharacterState.Move:
                    {
                        anim.SetTrigger(Define.MoveCharacterParameterName);
                        break;
                    }
                case CharacterState.Dead:
                    {
                        anim.SetTrigger(Define.DeadCharacterParameterName);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        void Update()
        {
            float x = Input.GetAxis("Horizontal");
            float y = Input.GetAxis("Vertical");
            movementOnEditor.x = x;
            movementOnEditor.y = y;
        }
        void FixedUpdate()
        {
            // Outside Playing, the body is fully frozen, including its vertical velocity.
            if (GameController.Instance.State != GameState.Playing)
            {
                rigi.velocity = Vector2.zero;
                return;
            }
            if (playerID != SwitchButtonController.Instance.playerID)
            {
                MyState = CharacterState.Idle;
                float ySpeed = rigi.velocity.y;
                rigi.velocity = new Vector2(0, ySpeed);
                return;
            }
            bool wasGrounded = m_Grounded;
            m_Grounded = false;
            // Ground is any collider on groundLayer that overlaps the check circle and belongs to
            // a different object from this character.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, groundLayer);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    m_Grounded = true;
                    // Colliders tagged Elevator and not on layer 9 parent the character to that
                    // collider's parent, so it rides along. Losing ground contact unparents it.
                    if (colliders[i].gameObject.layer != 9 && colliders[i].gameObject.tag == "Elevator")
                    {
                        transform.SetParent(colliders[i].transform.parent);
                    }
                }
            }
            if (!m_Grounded)
            {
                transform.SetParent(null);
            }
            bool useMovementOnEditor = false;
            float x = 0;
            float y = 0;
            if (useMovementOnEditor)
            {
                x = movementOnEditor.x;
                y = movementOnEditor.y;
            }
            else
            {
                x = linkedInputManager.PrimaryMovement.x;
                y = linkedInputManager.PrimaryMovement.y;
            }
            // Only the sign of the horizontal input is used, so any nonzero x moves at full
            // walkingSpeed.
            if (x != 0)
            {
                Move(CharacterState.Move, Mathf.Sign(x));
            }
            else
            {
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                // With no horizontal input on the ground, the character shows Idle.
                if (m_Grounded)
                {
                    MyState = CharacterState.Idle;
                }
                else
                {
                    if (rigi.velocity.x != 0)
                    {
                        MyState = CharacterState.Idle;
                    }
                    else
                    {
                        MyState = CharacterState.Jump;
                    }
                }
            }

            // Jump acts only when grounded, so holding up in the air has no effect.
            if (y > 0)
            {
                Jump(x);
            }

        }

        /// <summary>
        /// Both velocity components are multiplied by Time.fixedDeltaTime; e.g. walkingSpeed 300
        /// with a 0.02 s step gives 6 units/s. Airborne with zero vertical speed, gravityFall seeds
        /// the fall speed before multipleSpeedFall scales it.
        /// </summary>
        void Move(CharacterState state, float sign)
        {
            MyState = state;
            float ySpeed = rigi.velocity.y;
            if (!m_Grounded && ySpeed == 0)
            {
                ySpeed = gravityFall;
            }
            rigi.velocity = new Vector2(sign * walkingSpeed, ySpeed * multipleSpeedFall) * Time.fixedDeltaTime;
            // Setting localScale.x to the sign mirrors the sprite so it faces the direction of
            // travel.
            transform.localScale = new Vector3(sign, 1, 1);
        }

        /// <summary>
        /// The takeoff velocity overwrites the one Move set earlier in the same step, so horizontal
        /// speed drops to zero. The sound is picked by comparing the object name with
        /// Define.MalePlayerName.
        /// </summary>
        void Jump(float currentXSpeed)
        {
            if (m_Grounded)
            {
                // The Jump state is set only when standing still; while moving, the Move state set
                // earlier stays.
                if (currentXSpeed == 0)
                {
                    MyState = CharacterState.Jump;
                }
                rigi.velocity = new Vector2(0, jumpSpeed) * Time.fixedDeltaTime;
                if (gameObject.name == Define.MalePlayerName)
                {
                    AudioManager.Instance.Shot("male_jump");
                }
                else
                {
                    AudioManager.Instance.Shot("female_jump");
                }
            }
        }

        void OnTriggerStay2D(Collider2D collision)
        {
            if (GameController.Instance.State != GameState.Playing)
            {
                return;
            }
            // Time is counted down only while trigger-stay calls arrive. Once it runs out, the
            // timer resets to timeForUpdateLastPosition and this call goes on to record.
            if (delayTimeForUpdateLastPosition > 0)
            {
                delayTimeForUpdateLastPosition -= Time.deltaTime;
                return;
            }
            else
            {
                delayTimeForUpdateLastPosition = timeForUpdateLastPosition;
            }
            int layer = collision.gameObject.layer;
            // Bit test: the collider's layer is in groundLayer when OR-ing in its bit leaves the
            // mask unchanged; e.g. layer 8 contributes bit value 256.
            if (groundLayer == (groundLayer | (1 << layer)))
            {
                // Positions are recorded only when the character is not rising, so points in the
                // rising part of a jump are not used as respawn points.
                if (rigi.velocity.y <= 0.001f)
                {
                    lastPos = gameObject.transform.position;
                }
            }
        }
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (GameController.Instance.State != GameState.Playing)
            {
                return;
            }
            TrapController trap = collision.GetComponent<TrapController>();
            if (trap != null && trap.CheckDeath(gameObject.name))
            {
                // Leaving Playing makes FixedUpdate freeze both characters until the state changes
                // again.
                GameController.Instance.State = GameState.Wait;
                MyState = CharacterState.Dead;
                AudioManager.Instance.Shot("dead");
            }
        }

        /// <summary>
        /// Moves to the last recorded ground position and clears the stored movement input so the
        /// character does not keep walking.
        /// </summary>
        public void Reborn()
        {
            transform.position = lastPos;
            MyState = CharacterState.Idle;
            linkedInputManager.PrimaryMovement = Vector2.zero;
        }

        public void OnWinFinish()
        {
            GameController.Instance.OnEndWinAnimation();
        }

        public void OnDeathFinish()
        {
            GameController.Instance.OnCharacterDeath.Invoke();
        }

        public void WinGame()
        {
            MyState = CharacterState.Win;
            AudioManager.Instance.Shot("win");
        }
    }
}
