/*
 * Holds the state of one sound slot: its AudioSource channel, loaded table row, volume, callbacks
 * and the resource bundle stack backing the clip. ClipRelease returns the slot to an empty state
 * so it can be reused, while Pause and Play act on the channel only when a clip is assigned.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Dorvaria.Japan;
using static Table.Enumerations;


	public class SOUNDDATA
	{
		public enum DataState
		{
			None,
			Ready,
			Enable,

			Max
		}

		public sslSoundManager		_manager;
		public DataState			_enable;
		public float				_timePlay;
		public bool					_timeHold;
		public AudioSource			_channel;
		public Action<SOUNDDATA>	_afterLoaded_Func;
		public Action<SOUNDDATA>	_afterEnd_Func;


		public SoundType			_type;
		public CT_SoundInfos.Row	_data;
		public Stack<sslResourceManager.BundleStack>	_dataStack = new Stack<sslResourceManager.BundleStack>();
		public bool					_loadedPlay = true;
		public float				_volume = 1.0f;
		public bool					_isBundle = true;

		/// ////////////////////////////////////////////

		public	void	ClipRelease()
		{
			if ( _channel != null ){
				_channel.Stop ();
				_channel.clip = null;
				_channel.loop = false;
				_channel.time = 0.0f;
			}

			_timeHold 	= false;
			_loadedPlay = true;
			_afterLoaded_Func = null;
			_afterEnd_Func = null;
			_type 		= SoundType.None;
			_data 		= null;
			_volume 	= 1f;
			_timePlay 	= 0f;

			_isBundle 	= true;

			// Bundles held for the clip go to the resource manager's DropStack before the stack is
			// cleared, so the reset slot keeps no bundle references.
			if ( _dataStack.Count > 0 ){
				sslProcess.I.Resources.DropStack ( _dataStack );
			}
			_dataStack.Clear();

			_enable = DataState.None;
		}

		/// ////////////////////////////////////////////

		public	void	Pause()
		{
			if ( _channel != null && _channel.clip != null ){
				_channel.Pause ();
			}
		}

		/// ////////////////////////////////////////////

		public 	void	Play()
		{
			if ( _channel != null && _channel.clip != null ){
				_channel.Play ();
			}
		}
	}
