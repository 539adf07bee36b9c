using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started as stubs/Player starts it, on a new save file; each in a fresh load of its
// assemblies, since the game keeps its state in statics.
public class Game {
	readonly AssemblyLoadContext m_alc = new AssemblyLoadContext(null, true);
	public string Output = string.Empty;

	public Game() {
		string prefs = Path.GetTempFileName();
		File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		foreach (string dll in new[] { "Stubs", "Assembly-CSharp", "Player" }) {
			m_alc.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, dll + ".dll"));
		}
		Run(null);
	}

	Type type(string name) {
		foreach (Assembly asm in m_alc.Assemblies) {
			Type t = asm.GetType(name);
			if (t != null) return t;
		}
		throw new ArgumentException(name);
	}

	public object Call(string cls, string method, params object[] args) {
		try {
			return type(cls).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
				Array.ConvertAll(args, a => a.GetType()), null).Invoke(null, args);
		}
		catch (TargetInvocationException e) {
			throw e.InnerException;
		}
	}
	public object Get(string cls, string field) {
		return type(cls).GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
	}

	// runs the input script (the scene is loaded first, by the first call); returns what it printed
	public string Run(string script) {
		TextWriter stdout = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try {
			if (script == null) Call("Program", "LoadScene");
			else Call("UnityEngine.Engine", "Run", (TextReader)new StringReader(script));
		}
		finally {
			Console.SetOut(stdout);
		}
		Output += sw.ToString();
		return sw.ToString();
	}

	public const string ToSelect = "wait 6\ntap -30 40\nwait 0.5";

	// a new game, records set as play would have left them, at the stage select (its tutorial done)
	public static Game AtSelect(params int[] records) {
		Game g = new Game();
		g.SetRecord(310, 1);
		for (int i = 0; i < records.Length; i += 2) g.SetRecord(records[i], records[i + 1]);
		g.Run(ToSelect);
		return g;
	}
	// a new game at the team screen, its tutorials done
	public static Game AtTeam(params int[] records) {
		Game g = Game.AtSelect(records);
		g.SetRecord(312, 1);
		g.SetRecord(313, 1);
		g.Run("tap -200 -280\nwait 0.5");
		return g;
	}
	// a new game at the map editor in edit mode
	public static Game AtEditor(params int[] records) {
		Game g = new Game();
		g.SetRecord(12, 5);
		for (int i = 0; i < records.Length; i += 2) g.SetRecord(records[i], records[i + 1]);
		g.Run("wait 6\ntap 0 -40\nwait 1");
		return g;
	}
	// a stage string of this map (cells "x,y,LETTER;..."), its enemy order and amys ("ORDER|TECH")
	public static string Stage(string cells, string enemies) {
		char[] map = new string('A', 121).ToCharArray();
		foreach (string c in cells.Split(';')) {
			string[] f = c.Split(',');
			map[int.Parse(f[0]) * 11 + int.Parse(f[1])] = f[2][0];
		}
		return new string(map) + "|" + enemies + "|テスト";
	}
	// a new game in a battle on this map as the day's stage, started from the stage select
	public static Game InBattle(string cells, string enemies, params int[] records) {
		return new Game().ToBattle(cells, enemies, records);
	}
	public Game ToBattle(string cells, string enemies, params int[] records) {
		SetRecord(310, 1);
		SetRecord(311, 1);
		SetRecord(12, 55);
		SetRecord(18, 5);
		SetRecord(16, 5);
		for (int i = 0; i < records.Length; i += 2) SetRecord(records[i], records[i + 1]);
		Run(ToSelect);
		SetSRecord(11, Stage(cells, enemies));
		Run("tap -115 -50\nwait 1\ntap -80 -90\nwait 0.5");
		return this;
	}
	public object New(string cls, params object[] args) { return Activator.CreateInstance(type(cls), args); }
	public static object Field(object obj, string name) { return obj.GetType().GetField(name).GetValue(obj); }
	public int Now { get { return (int)Call("GameUtil", "nowSec"); } }

	public static int Count(string text, string part) { return text.Split(part).Length - 1; }

	public string Dump() { return (string)Call("UnityEngine.Engine", "Dump"); }
	public int Scene { get { return (int)Get("p_main", "scene"); } }
	public int Record(int rid) { return (int)Call("GameUtil", "getRecord", rid); }
	public void SetRecord(int rid, int val) { Call("GameUtil", "setRecord", rid, val); }
	public string SRecord(int rid) { return (string)Call("GameUtil", "getSRecord", rid); }
	public void SetSRecord(int rid, string str) { Call("GameUtil", "setSRecord", rid, str); }
}
