// The debug screens ("NetTest"): the API console, the stats request, debug keys, debug coins and the FPS
// counter. The urls are the host's --server.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class NetTestScene
	{
		public static void Build()
		{
			// The console first: its buttons are drawn, and take a click, before the stats button over them.
			Add<NetTest>(Obj("NetTest"), "url", Session.Current.Server, "hashCode", NetManager.instance.hashCode);
			Add<Stats>(Obj("Stats"), "url", Session.Current.Server + "/dashboard/api/stats/highscore/");
			Obj("Test").AddComponent<Test>();
			Obj("TemporaryScript").AddComponent<TemporaryScript>();
			Obj("CheatMoney").AddComponent<CheatMoney>();
			Add<FPSDisplay>(Obj("FPS"), "textStyle", new GUIStyle());
		}
	}
}
