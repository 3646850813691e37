/*
 * Registers six player keys in the shared sslConfigPref tables: three ints, one float and two
 * strings, all defaulting to zero or empty. LoadedApply calls LoadedApplyParam for each enum value
 * from Opt_Main_Notice up to Length. The switch in LoadedApplyParam has no cases, so applying a
 * loaded value currently has no effect.
 */
using UnityEngine;

public class sslConfigPlayer : sslConfigPref
{
	public sslConfigPlayer() : base() {}

	public override void MakeTable()
	{
		Infos [SSL.eConfigPlayer.Opt_Main_Notice.ToString()] = typeof(int);
		intDB [SSL.eConfigPlayer.Opt_Main_Notice.ToString()] = 0;

		// The string keys go into strDB, so BatchSave writes them with CryptUtil.SetString.
		Infos [SSL.eConfigPlayer.Opt_Main_LoginReward.ToString()] = typeof(string);
		strDB [SSL.eConfigPlayer.Opt_Main_LoginReward.ToString()] = string.Empty;

		Infos [SSL.eConfigPlayer.Opt_Main_Notice_Today.ToString()] = typeof(int);
		intDB [SSL.eConfigPlayer.Opt_Main_Notice_Today.ToString()] = 0;

		Infos [SSL.eConfigPlayer.Opt_Int.ToString()] = typeof(int);
		intDB [SSL.eConfigPlayer.Opt_Int.ToString()] = 0;

		// Registered as float, so BatchSave and BatchLoad route this key through floatDB.
		Infos [SSL.eConfigPlayer.Opt_Float.ToString()] = typeof(float);
		floatDB [SSL.eConfigPlayer.Opt_Float.ToString()] = 0.0f;

		Infos [SSL.eConfigPlayer.Opt_String.ToString()] = typeof(string);
		strDB [SSL.eConfigPlayer.Opt_String.ToString()] = string.Empty;
	}

	public override void LoadedApply()
	{
		for (SSL.eConfigPlayer index = SSL.eConfigPlayer.Opt_Main_Notice; index < SSL.eConfigPlayer.Length; index++)
		{
			LoadedApplyParam((int)index);
		}
	}

	public override void LoadedApplyParam(int optIndex)
    {
        SSL.eConfigPlayer opt = (SSL.eConfigPlayer)optIndex;
        switch (opt)
        {
            
        }
    }
}
