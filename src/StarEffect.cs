/*
 * Switches its own GameObject off whenever something calls EndEffect.
 */
using UnityEngine;

public class StarEffect : MonoBehaviour
{
    public void EndEffect() {
        gameObject.SetActive(false);
    }
}
