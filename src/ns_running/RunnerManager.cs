/*
 * Runs a delegate every frame: createOne builds a new GameObject carrying a RunnerManager, callers
 * assign rdgl, and delOne destroys that object, first removing it from the static instList when
 * that list holds it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ns_running
{
	public class RunnerManager : MonoBehaviour
	{
		static List<GameObject> instList;
		public delegate void runRuntineDgl();

		public runRuntineDgl rdgl;

		void Update()
		{
			if( rdgl != null ) {
				rdgl();
			}
		}

		public static RunnerManager createOne()
		{
			GameObject go = new GameObject( "RunnerManager" );
			RunnerManager rm = go.AddComponent<RunnerManager>();

			return rm;
		}

		public static void delOne( RunnerManager i )
		{
			if( instList != null && instList.Contains( i.gameObject ) )
				instList.Remove( i.gameObject );

			GameObject.Destroy( i.gameObject );
		}
	}
}
