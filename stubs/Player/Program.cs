// The start (the engine's part, not rebuilt): loads the main scene as Unity would, then runs frames from an input script.
using System;
using System.IO;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		LoadScene();
		using (TextReader script = (args.Length > 0) ? File.OpenText(args[0]) : Console.In) {
			Engine.Run(script);
		}
	}

	// the main scene: the scene switcher, the ad objects and the camera view
	public static void LoadScene() {
		new GameObject("Main").AddComponent<p_main>();
		new GameObject("AdfurikunUtility").AddComponent<AdfurikunUtility>();
		new GameObject("AdfurikunMovieRewardUtility").AddComponent<AdfurikunMovieRewardUtility>();
		new GameObject("GoogleAdScript").AddComponent<GoogleAdScript>();
		new GameObject("Quad").AddComponent<Renderer>();
	}
}
