/*
 * Decides whether a trap kills a character by exact name. All kills anyone, Blue kills the male
 * player, Red kills the female player, and every other case returns false.
 */
using UnityEngine;
using Fireboy;

public class TrapController : MonoBehaviour
{
    [SerializeField]
    private TrapType trapType;

    public bool CheckDeath(string characterName)
    {
        if (trapType == TrapType.All) {
            return true;
        }
        if (trapType == TrapType.Blue && characterName == Define.MalePlayerName) {
            return true;
        }
        if (trapType == TrapType.Red && characterName == Define.FemalePlayerName) {
            return true;
        }

        return false;
    }
}
