// Link between the server stand-in and the project's own temporary server data,
// src/KariServer/KariServerManager.cs (serial-code deliveries, presents, album info, save infos).
global using KariServer;
global using SaveInfo = StartSaveSelectReceiver.SaveInfo;
using System;

namespace Server
{
	internal static class KariLink
	{
		public static KariServerManager Instance
		{
			get { return KariServerManager.Instance; }
		}

		// A new manager made by its own (private) constructor: the starting data of a new account.
		public static KariServerManager Fresh()
		{
			return (KariServerManager)Activator.CreateInstance(typeof(KariServerManager), true);
		}
	}

}
