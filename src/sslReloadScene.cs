/*
 * Once started, clears the loaded event data, marks it as not loaded, waits delayTime seconds and
 * then loads the scene at build index 0.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using UnityEngine.SceneManagement;


	public class sslReloadScene : MonoBehaviour 
	{
		public float			delayTime = 1f;

		/// ////////////////////////////////////////////
	
		public sslReloadScene(){}

		/// ////////////////////////////////////////////

		void	Start()
		{
			StartCoroutine( ReloadScene() );
		}
	
		IEnumerator	ReloadScene()
		{
			if ( DB_Event.Events != null ){
				DB_Event.Events.Clear ();
			}

			DB_Event.IsLoadData = false;

			// Event data is already empty during the wait.
			yield return new WaitForSeconds ( delayTime );
			
			SceneManager.LoadScene ( 0 );
		}

		void	Update()
		{
		}
	}
