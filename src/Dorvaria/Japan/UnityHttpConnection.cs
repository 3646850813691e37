using System.Security.Cryptography;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	public class UnityHttpConnection : xUnityHttpConnection
	{
		public static UnityHttpConnection I;

		protected override void Reset()
		{
			base.Reset();

			// Host LIST
			Hosts.Add(new xStringKeyPair("Local", "127.0.0.1:8080"));
			// The Debug, Dev, Test and QA entries sit next to Local and Service; Awake chooses
			// among all of them through HostID.
			Hosts.Add(new xStringKeyPair("Debug", "203.0.113.10:8080"));
			Hosts.Add(new xStringKeyPair("Dev", "203.0.113.11:38300"));
			Hosts.Add(new xStringKeyPair("Test", "203.0.113.12:38300"));
			Hosts.Add(new xStringKeyPair("QA", "203.0.113.12:38300"));
			Hosts.Add(new xStringKeyPair("Service", "game-service.example:38300"));
		}

		protected override void Awake()
		{
			if (Application.isEditor == false)
			{
				bool SecretLock = false;
				// Platforms other than Android, iOS and WebGL match no case, so SecretLock stays
				// false and the forced settings below apply to them.
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
						SecretLock = (bool) ProjectManager.I.Test_Android;
						break;
					case RuntimePlatform.IPhonePlayer:
						SecretLock = (bool) ProjectManager.I.Test_iOS;
						break;
					case RuntimePlatform.WebGLPlayer:
						SecretLock = (bool) ProjectManager.I.Test_WebGL;
						break;
				}

				// When the flag is set, HostID and SecretLevel keep whatever values the component
				// already holds.
				if(SecretLock == false)
				{
					HostID = 5;
					SecretManager.SecretLevel = 3;
				}

				Log(xDebug.eLogLevel.EveryActive,
					new
					{
						Application.platform,
						ProjectManager.I.Test_WebGL,
						SecretLock,
						HostID,
					});
			}
			// HostID is already assigned by this point, so base.Awake sees the forced value.
			base.Awake();
			I = this;
		}
	}
}
