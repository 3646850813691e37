/*
 * Registers seven integer options and their defaults in the shared sslConfigPref tables, then
 * applies stored values to the sound system, the notice dialog and screen sleep. LoadedApply
 * applies the three sound options and NeverSleep. Notice is applied only when LoadedApplyParam is
 * called for it directly. The two push options have no case, so nothing here applies them.
 */
using UnityEngine;

public class sslConfigOption : sslConfigPref
{
	public sslConfigOption() : base() {}

	/// <summary>
	/// Each Infos type picks the dictionary that the batch save and load methods use; every default
	/// is 0 except NeverSleep, which is 1.
	/// </summary>
	public override void MakeTable()
	{
		Infos [SSL.eConfigOption.Opt_Sound_BGM.ToString()] = typeof(int);
		intDB [SSL.eConfigOption.Opt_Sound_BGM.ToString()] = 0;

		Infos [SSL.eConfigOption.Opt_Sound_Effect.ToString()] = typeof(int);
		intDB [SSL.eConfigOption.Opt_Sound_Effect.ToString()] = 0;

		Infos [SSL.eConfigOption.Opt_Sound_Voice.ToString()] = typeof(int);
		intDB [SSL.eConfigOption.Opt_Sound_Voice.ToString()] = 0;

		Infos [SSL.eConfigOption.Opt_Notice.ToString()] = typeof(int);
		intDB [SSL.eConfigOption.Opt_Notice.ToString()] = 0;

		Infos[SSL.eConfigOption.Opt_NeverSleep.ToString()] = typeof(int);
		// A default of 1 keeps the screen awake until the option is changed to 0.
		intDB[SSL.eConfigOption.Opt_NeverSleep.ToString()] = 1;

		Infos[SSL.eConfigOption.Opt_Push_Message.ToString()] = typeof(int);
		intDB[SSL.eConfigOption.Opt_Push_Message.ToString()] = 0;

		Infos[SSL.eConfigOption.Opt_Push_Event.ToString()] = typeof(int);
		intDB[SSL.eConfigOption.Opt_Push_Event.ToString()] = 0;
	}

	public override void LoadedApply()
	{
		LoadedApplyParam((int)SSL.eConfigOption.Opt_Sound_BGM);
		LoadedApplyParam((int)SSL.eConfigOption.Opt_Sound_Effect);
		LoadedApplyParam((int)SSL.eConfigOption.Opt_Sound_Voice);
		LoadedApplyParam((int)SSL.eConfigOption.Opt_NeverSleep);
	}

	/// <summary>
	/// Options without a case fall through and change nothing.
	/// </summary>
	public override void LoadedApplyParam(int optIndex)
	{
		SSL.eConfigOption opt = (SSL.eConfigOption)optIndex;
		int val;
		switch (opt)
		{
			case SSL.eConfigOption.Opt_Sound_BGM:
				// Skipped while sound data isn't initialised; the stored value stays in intDB for
				// a later call.
				if (sslProcess.I.Sound.isInitializeData)
				{
					Get(SSL.eConfigOption.Opt_Sound_BGM.ToString(), out val);
					// Only 1 mutes; any other value, including int.MinValue for a missing key,
					// unmutes.
					sslProcess.I.Sound.SetMute(Table.Enumerations.SoundType.BG, (val == 1 ? true : false));
				}
				break;
			case SSL.eConfigOption.Opt_Sound_Effect:
				if (sslProcess.I.Sound.isInitializeData)
				{
					Get(SSL.eConfigOption.Opt_Sound_Effect.ToString(), out val);
					sslProcess.I.Sound.SetMute(Table.Enumerations.SoundType.Effect, (val == 1 ? true : false));
				}
				break;
			case SSL.eConfigOption.Opt_Sound_Voice:
				if (sslProcess.I.Sound.isInitializeData)
				{
					Get(SSL.eConfigOption.Opt_Sound_Voice.ToString(), out val);
					sslProcess.I.Sound.SetMute(Table.Enumerations.SoundType.Voice, (val == 1 ? true : false));
				}
				break;
			case SSL.eConfigOption.Opt_Notice:
				Get(SSL.eConfigOption.Opt_Notice.ToString(), out val);
				// Inverted mapping: 0 sets isNoticeOption to true, and any nonzero value sets it
				// to false.
				sslProcess.I.Layer.GetDialogAgent().Noti.isNoticeOption = (val != 0 ? false : true);
				break;
			case SSL.eConfigOption.Opt_NeverSleep:
				{
					int neverSleep = int.MinValue;
					// The initial value is always replaced by Get; a missing key yields
					// int.MinValue, which is nonzero and so selects NeverSleep.
					Get(SSL.eConfigOption.Opt_NeverSleep.ToString(), out neverSleep);
					if (neverSleep == 0)
						UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
					else
						UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
				}
				break;
		}
	}
}
