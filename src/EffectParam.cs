/*
 * Plays the sound named by strEffectSound once, when this object starts.
 */
using UnityEngine;

public class EffectParam : MonoBehaviour
{
	public string strEffectSound;
    void Start()
    {
        GameProcedure.PlaySound(strEffectSound);
    }
}
