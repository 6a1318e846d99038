/*
 * Holds shared string constants: the character object names, one of which selects the jump sound,
 * and the Animator trigger names that CharacterController.UpdateState fires.
 */
using UnityEngine;

namespace Fireboy
{
    public class Define : MonoBehaviour
    {
        public static string MalePlayerName = "MaleCharacter";
        public static string FemalePlayerName = "FemaleCharacter";

        public static string IdleCharacterParameterName = "Idle";
        public static string DeadCharacterParameterName = "Dead";
        public static string WinCharacterParameterName = "Win";
        public static string JumpCharacterParameterName = "Jump";
        public static string MoveCharacterParameterName = "Move";
    }
}
