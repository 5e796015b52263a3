/*
 * A lazily created singleton that lives across scene loads, registers the Parse subclasses and
 * starts Parse once. Reading Initialized goes through Instance, so the first read creates the
 * manager.
 */
using System;
using Parse;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class ParseManager : MonoBehaviour
	{
		private const string ParseApplicationID = "YOUR_PARSE_APPLICATION_ID";
		private const string ParseDotNetKey = "YOUR_PARSE_DOTNET_KEY";

		#region Public Properties

		static ParseManager Instance {
			get {
				// AddComponent on this active object runs Awake at once, and Awake stores the new
				// component in s_instance.
				if (s_instance == null) {
					GameObject gameObject = new GameObject("ParseManager");
					ParseManager parseManager = gameObject.AddComponent<ParseManager>();
					return parseManager;
				}
				return s_instance;
			}
		}

		public static bool Initialized {
			get {
				return Instance.m_bInitialized;
			}
		}

		#endregion

		#region Private Members

		[NonSerialized]
        private static ParseManager s_instance;

		[NonSerialized]
		private bool m_bInitialized;

		#endregion

		void Awake() {
			// Any extra manager destroys itself, so registration and setup run only once.
			if (s_instance != null) {
				GameObject.Destroy(gameObject);
				return;
			}

			s_instance = this;

			DontDestroyOnLoad(gameObject);

			Debug.Log("Registering Parse subclasses");
			// Registered before Parse starts, so queries return these typed objects.
			ParseObject.RegisterSubclass<NewsItem>();
			ParseObject.RegisterSubclass<Periodical>();
			ParseObject.RegisterSubclass<Scenario>();

			Debug.Log("Initializing Parse with ID: " + ParseApplicationID);

			// https://www.parse.com/questions/regression-in-unity-sdk-1x-does-parse-initialize-require-the-gameobject-containing-the-parseinitializebehavior-to-be-inactive

			gameObject.SetActive(false);
			// While the object is inactive, the added behaviour's Awake waits until reactivation,
			// so the ID and key are set before it runs.
			ParseInitializeBehaviour behaviour = gameObject.AddComponent<ParseInitializeBehaviour>();
			behaviour.applicationID = ParseApplicationID;
			behaviour.dotnetKey = ParseDotNetKey;
			gameObject.SetActive(true);

			m_bInitialized = true;
			Debug.Log("Parse initialization complete");
		}
	}
}
