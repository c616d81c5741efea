/*
 * Plays a full-screen movie from the data folder after freeing memory. tCancel picks whether user
 * input can end playback.
 */
using System;
using UnityEngine;

public class MovieManager : SingletonMonoBehaviour<MovieManager> {

	#region UNITY_CALLBACKS
	#endregion


	// 再生処理
	public	void	PlayMovie(string strName, bool tCancel){
		GC.Collect ();
		Resources.UnloadUnusedAssets ();

		string	tPath =  StaticDataURL.dataFolderPath +  strName;

		Debug.LogWarning ("パス:" + tPath );

		bool IsBool;
	
		if (tCancel) {
            IsBool = Handheld.PlayFullScreenMovie("file://" + tPath, UnityEngine.Color.black, FullScreenMovieControlMode.CancelOnInput);

		} else {
            IsBool = Handheld.PlayFullScreenMovie("file://" + tPath, UnityEngine.Color.black, FullScreenMovieControlMode.Hidden);
		}
		Debug.Log("-----------------Movie " +IsBool );
	}
}
