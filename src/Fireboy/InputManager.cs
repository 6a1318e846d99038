/*
 * Holds the on-screen control state as a vector: x is the held horizontal direction, and y is 1
 * while jump is held.
 */
using UnityEngine;

namespace Fireboy
{
    public class InputManager : Singleton<InputManager>
    {
        [SerializeField] string playerID;
        Vector2 primaryMovement;
        
        public Vector2 PrimaryMovement { get => primaryMovement; set => primaryMovement = value; }

        public void OnArrowPress(float direction)
        {
            primaryMovement.x = direction;
        }

        public void OnArrowExit(float direction)
        {
            // Clears x only if the released arrow is the current one: hold -1, press 1, release
            // -1, and x stays 1.
            if (direction == primaryMovement.x)
            {
                primaryMovement.x = 0;
            }
        }

        public void OnJumpButtonPress()
        {
            primaryMovement.y = 1;
        }

        public void OnJumpButtonExit()
        {
            primaryMovement.y = 0;
        }
    }
}
