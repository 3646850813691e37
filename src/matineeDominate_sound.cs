/*
 * Plays the citizen-gather sound effect through the shared sound process.
 */
using UnityEngine;

public class matineeDominate_sound : MonoBehaviour
{
	/// <summary>
	/// キューからサウンド用キューを再生
	/// </summary>
	private void PlayEffectSound()
	{
		sslProcess.I.Sound.Play_Sound(SoundID.SE_CharSelect_citizen_gather, null, null);
	}
}
