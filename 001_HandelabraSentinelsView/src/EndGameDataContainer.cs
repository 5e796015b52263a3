/*
 * Carries the finished game's result and fade color across scene loads through a static Instance,
 * which the most recent Awake replaces.
 */
using System;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class EndGameDataContainer : MonoBehaviour
	{
		[NonSerialized]
		public GameOverAction GameOverAction;

		public Color FadeColor;

		public static EndGameDataContainer Instance
		{
			get;
			private set;
		}

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}
	}
}
