/*
 * Runs small text scripts that change the player's stats over time. Every TextAsset under
 * Resources "Item scripts" is compiled once into a Script keyed by the asset name: a
 * {name=value:type;} variables block followed by commands of the form Name(args):time, separated
 * by ';'. ExecuteScript queues a clone, and each Update advances every queued script: a Wait
 * pauses it, and other commands are invoked by reflection on this component every frame until
 * their time runs out. The queue is saved as JSON on OnSaveGame and read back once ItemDatabase is
 * ready, at Start and after each level reload.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptExecutor : MonoBehaviour
{
	[Serializable]
	public class Script
	{
		public float delay;

		public int currentPosition;

		public string scriptName;
		public List<Command> commands = new List<Command>();
		public List<VariableData> variables;
		public List<Command> executingCommands = new List<Command>();

		/// <summary>
		/// Copies every list and clones each element, so a run does not change the list contents of
		/// the precompiled script; delay and currentPosition start at zero.
		/// </summary>
		public Script Clone()
		{
			var newOne = new Script();
			newOne.scriptName = scriptName;
			newOne.commands = new List<Command>(commands);
			for (var i = 0; i < newOne.commands.Count; i++)
				newOne.commands[i] = commands[i].Clone();

			newOne.variables = new List<VariableData>(variables);
			for (var i = 0; i < newOne.variables.Count; i++)
				newOne.variables[i] = variables[i].Clone();

			newOne.executingCommands = new List<Command>(executingCommands);
			for (var i = 0; i < newOne.executingCommands.Count; i++)
				newOne.executingCommands[i] = executingCommands[i].Clone();

			return newOne;
		}

		/// <summary>
		/// Finished only when every command has started, none is still running and no Wait time is
		/// left.
		/// </summary>
		public bool ScriptIsFinished
		{
			get
			{
				return executingCommands.Count == 0 && currentPosition == commands.Count && delay <= 0;
			}
		}

		/// <summary>
		/// Called once per frame. While a Wait is pending it only counts the delay down; otherwise
		/// it starts commands in order up to the next Wait, which sets the delay and returns before
		/// any command runs that frame. Example: "A(1):2; Wait():1; B(1):0;" starts A and returns
		/// at the Wait, A then runs every frame for 2 s while the 1 s delay counts down, then B
		/// starts, runs once and is removed.
		/// </summary>
		public void Advance(ScriptExecutor executor)
		{
			if (delay > 0)
			{
				delay -= TimeCounter.Instance.RealTimeDeltaTime;
			}
			else
			{
				while (currentPosition < commands.Count)
				{
					var command = commands[currentPosition];

					// Variables are substituted before Reset, so a time given as a variable name
					// is parsed from that variable's value.
					command.SetVariablesAndTime(variables);
					command.Reset();

					// A Wait is never added to executingCommands; its time becomes the script's
					// delay instead.
					if (command.commandName == "Wait")
					{
						delay = command.timeToFinish;
						currentPosition++;
						return;
					}
					else
					{
						executingCommands.Add (command);
						currentPosition++;
					}
				}
			}

			for (int i = 0; i < executingCommands.Count; i++)
			{
				executingCommands[i].Execute(executor);
			}

			// Commands whose time has run out are dropped after they have executed, so even a
			// command with zero time runs once.
			executingCommands.RemoveAll(x => x.IsFinished);
		}
	}

	[Serializable]
	public class VariableData
	{
		public static readonly List<char> charactersToSkip = new List<char>() { ' ', '\n', '\r', '\t' };

		public string name = null;
		public string value = null;
		public string type = null;

		public VariableData Clone()
		{
			return new VariableData() { name = name, value = value, type = type };
		}

		/// <summary>
		/// Reads the first {...} block and drops all whitespace, so names and values cannot contain
		/// spaces. Each entry is name=value; or name=value:type;. Example: "{ hp = 10 : float; n =
		/// 3; }" gives (hp, 10, float) and (n, 3, no type). Text before '{' is ignored. It returns
		/// at the first '}', and if none comes it logs an error and returns what it has collected.
		/// </summary>
		public static List<VariableData> Parse(string script)
		{
			var stage = Stage.Start;
			var builder = new StringBuilder();
			var variables = new List<VariableData>();

			var name = null as string;
			var value = null as string;
			var type = null as string;

			for (int i = 0; i < script.Length; i++)
			{
				var c = script[i];

				if (charactersToSkip.Contains(c))
					continue;

				if (stage == Stage.Start)
				{
					if (c == '{')
					{
						stage = Stage.VariableNameOrEnd;
					}

					continue;
				}

				if (stage == Stage.VariableNameOrEnd)
				{
					if (c == '}')
					{
						return variables;
					}

					if (c == '=')
					{
						name = builder.ToString();
						builder = new StringBuilder();
						stage = Stage.VariableValue;
						continue;
					}

					builder.Append(c);

					continue;
				}

				if (stage == Stage.VariableValue)
				{
					if (c == ':' || c == ';')
					{
						value = builder.ToString();
						builder = new StringBuilder();

						var endOfLine = c == ';';

						stage = c == ';' ? Stage.VariableNameOrEnd : Stage.Type;
						if (endOfLine)
							variables.Add(new VariableData() { name = name, value = value, type =  "no type"});

						continue;
					}

					builder.Append(c);
					continue;
				}

				if (stage == Stage.Type)
				{
					if (c == ';')
					{
						// When nothing follows the colon, type keeps the value of the previous
						// typed entry, or null if there was none.
						if (builder.Length > 0)
						{
							type = builder.ToString();
							builder = new StringBuilder();
						}
						variables.Add(new VariableData() { name = name, value = value, type = type });
						stage = Stage.VariableNameOrEnd;
						continue;
					}

					builder.Append(c);

					continue;
				}
			}

			Debug.LogError("No closing bracket in variables block");
			return variables;
		}

		private enum Stage
		{
			Start,
			VariableNameOrEnd,
			VariableValue,
			Type,
		}
	}

	[Serializable]
	public class Command
	{
		public string[] parameters;
		public string commandName;
		public string time;

		public float timeToFinish;

		public Command Clone()
		{
			// parameters is assigned, not copied, so the clone shares the array that
			// SetVariablesAndTime writes into.
			return new Command() { parameters = parameters, commandName = commandName, time = time, timeToFinish = timeToFinish };
		}

		public void Reset()
		{
			// Parsed with the invariant culture, so the decimal separator is '.'; an empty or null
			// time gives 0, which ends the command after one execution.
			timeToFinish = string.IsNullOrEmpty(time) ? 0 : float.Parse(time, CultureInfo.InvariantCulture);
		}

		public bool IsFinished { get { return timeToFinish <= 0; } }

		/// <summary>
		/// Replaces each parameter, and the time, that exactly matches a variable name with that
		/// variable's value; text that matches no variable is kept.
		/// </summary>
		public void SetVariablesAndTime(List<VariableData> variables)
		{
			for (int i = 0; i < parameters.Length; i++)
			{
				var currentParameter = parameters[i];
				var currentVariable = variables.Find(x => x.name == currentParameter);
				if (currentVariable != null)
					parameters[i] = currentVariable.value;
			}

			var timeVariable = variables.Find(x => x.name == time);
			if (timeVariable != null)
				time = timeVariable.value;
		}

		private enum ParsingStage
		{
			FunctionName,
			Parameters,
			Colomn,
			Time
		}

		public static readonly List<char> charactersToSkip = new List<char>() { ' ', '\n', '\r', '\t' };

		/// <summary>
		/// Example: "Heal(10):5" gives the name Heal, parameters [10, 5] and time 5, which matches
		/// Heal(amount, updateTime) by parameter count. Without a colon the time is null, and null
		/// is still appended. Whitespace is dropped everywhere, and characters between ')' and ':'
		/// are ignored.
		/// </summary>
		public static Command Parse(string line)
		{
			var stage = ParsingStage.FunctionName;
			var builder = new StringBuilder();

			var commandName = null as string;
			var parameters = new List<string>();
			var time = null as string;

			for (int i = 0; i < line.Length; i++)
			{
				var c = line[i];
				if (charactersToSkip.Contains(c))
					continue;

				if (stage == ParsingStage.FunctionName)
				{
					if (c == '(')
					{
						commandName = builder.ToString();
						builder = new StringBuilder();
						stage = ParsingStage.Parameters;
					}
					else
					{
						builder.Append(c);
					}
				}
				else if (stage == ParsingStage.Parameters)
				{
					if (c == ')' || c == ',')
					{
						parameters.Add(builder.ToString());
						builder = new StringBuilder();

						if (c == ')')
							stage = ParsingStage.Colomn;
					}
					else
					{
						builder.Append(c);
					}
				}
				else if (stage == ParsingStage.Colomn)
				{
					if (c == ':')
					{
						stage = ParsingStage.Time;
					}
					continue;
				}
				else if (stage == ParsingStage.Time)
				{
					builder.Append(c);

					// The time is updated with every character read after the colon.
					time = builder.ToString();

					continue;
				}
			}

			parameters.Add(time);

			return new Command() { commandName = commandName, parameters = parameters.ToArray(), time = time };
		}

		/// <summary>
		/// Finds the first method of the executor's type with this name and the same parameter
		/// count and invokes it with the string parameters, so target methods must take only
		/// strings. Each call then takes one frame of real time off timeToFinish.
		/// </summary>
		public bool Execute(ScriptExecutor executor)
		{
			var type = executor.GetType();
			var descriptor = GalteVelReflectionUtility.ReflectionUtility.GetDescriptor(type);

			GalteVelReflectionUtility.MethodDescriptor foundDescriptor = null;

			for (int i = 0; i < descriptor.MethodsInfo.MethodsCount; i++)
			{

				var currentDescriptor = descriptor.MethodsInfo.GetMethodDescriptor(i);
				if (currentDescriptor.Info.Name == commandName && currentDescriptor.ParametersCount == parameters.Length)
				{
					foundDescriptor = currentDescriptor;
					break;
				}
			}

			if (foundDescriptor == null)
			{
				Debug.LogError("No method " + commandName + " found");
				return false;
			}

			foundDescriptor.Info.Invoke(executor, parameters);

			timeToFinish -= TimeCounter.Instance.RealTimeDeltaTime;
			return timeToFinish > 0;
		}
	}

	static readonly string scriptExecutorKey = "script_executor_data";

	/// <summary>
	/// A single DamageInfo is reused by every ApplyDamage call; only the amount and the type
	/// change.
	/// </summary>
	private DamageInfo damage = new DamageInfo(0, null, DamageInfo.DamageType.Unknown);
	/// <summary>
	/// Serialized, so JsonUtility saves the running scripts with their positions, delays, variables
	/// and commands.
	/// </summary>
	[SerializeField]
	private List<Script> scripts = new List<Script>();

	private List<TextAsset> scriptSources;
	private List<TextAsset> ScriptSources
	{
		get
		{
			if (scriptSources == null)
			{
				scriptSources = new List<TextAsset>();
				scriptSources.AddRange(Resources.LoadAll<TextAsset>("Item scripts"));
			}

			return scriptSources;
		}
	}

	private Dictionary<string, Script> precompiled;
	private Dictionary<string, Script> Precompiled
	{
		get
		{
			if (precompiled == null)
				Precompile();

			return precompiled;
		}
	}

	/// <summary>
	/// Compiles every source once, keyed by asset name. Dictionary.Add throws if two assets share a
	/// name, and a failed compile is stored as null.
	/// </summary>
	private void Precompile()
	{
		if (precompiled != null)
			return;

		precompiled = new Dictionary<string, Script>();

		foreach (var source in ScriptSources)
		{
			precompiled.Add(source.name, CompileScript(source.text, source.name));
		}
	}

	private void Start()
	{
		Precompile();
		// Reload is subscribed, so the saved queue is read again after every level reload.
		EventManager.Instance.OnLevelReloadEnd += Reload;

		Reload();
	}

	private void OnDestroy()
	{
		EventManager.Instance.OnLevelReloadEnd -= Reload;
	}

	private void Reload()
	{
		StartCoroutine(DoReload());
	}

	IEnumerator DoReload()
	{
		yield return StartCoroutine(WaitForDatabaseIsReady());

		Load();
	}

	protected IEnumerator WaitForDatabaseIsReady()
    {
        var waitForEndOfFrame = new WaitForEndOfFrame();
        while (!ItemDatabase.Instance.Ready)
            yield return waitForEndOfFrame;
    }

    private void OnEnable()
	{
		EventManager.Instance.OnSaveGame += Save;
	}

	private void OnDisable()
	{
		EventManager.Instance.OnSaveGame -= Save;
	}

	/// <summary>
	/// Overwrites this component's serialized fields from the saved JSON; with no saved key the
	/// queue is emptied, so no scripts carry over.
	/// </summary>
	private void Load()
	{
		if (PlayerSaveManager.HasKey(scriptExecutorKey))
		{
			JsonUtility.FromJsonOverwrite(PlayerSaveManager.LoadSave<string>(scriptExecutorKey), this);
		}
		else
			scripts.Clear();
	}

	private void Save()
	{
		var json = JsonUtility.ToJson(this, true);
		PlayerSaveManager.AddSave(scriptExecutorKey, json);
	}

	public void ExecuteScript(string scriptName)
	{
		// Queues a clone, so several runs of one script keep separate positions; an unknown name
		// makes the dictionary throw KeyNotFoundException.
		scripts.Add(Precompiled[scriptName].Clone());
	}

	public Script GetScript(string scriptName)
	{
		// Returns the shared precompiled instance, not a clone.
		return Precompiled[scriptName];
	}

	/// <summary>
	/// A script that starts with include: is replaced by the text of the named source, whose name
	/// also becomes scriptName; the included text is not checked for another include. Everything
	/// after the first '}' is split on ';', and each non-empty piece becomes a command.
	/// </summary>
	public Script CompileScript(string script, string scriptName)
	{
		var include = "include:";
		if (script.StartsWith(include))
		{
			scriptName = script.Substring(include.Length).Trim();

			var assetToUse = ScriptSources.Find(x => x.name == scriptName);
			if (assetToUse == null)
			{
				Debug.LogError("Not found include called: " + scriptName);
				return null;
			}
			else
			{
				script = assetToUse.text;
			}
		}

		var resultScript = new Script();
		resultScript.scriptName = scriptName;
		resultScript.variables = VariableData.Parse(script);

		var variablesEndIndex = script.IndexOf('}');
		if (variablesEndIndex == -1)
		{
			Debug.LogError("Variables part of the script is not correct");
			return null;
		}

		var scriptLines = script.Substring(variablesEndIndex + 1).Split(';');

		for (int i = 0; i < scriptLines.Length; i++)
		{
			if (string.IsNullOrEmpty(scriptLines[i]))
				continue;

			var command = Command.Parse(scriptLines[i]);
			if (!string.IsNullOrEmpty(scriptLines[i]))
				resultScript.commands.Add(command);
		}

		return resultScript;
	}

	#region Accessories
	/// <summary>
	/// Each accessory spreads amount over updateTime seconds by applying amount / updateTime times
	/// the frame time on each call, divided by the number of queued scripts. Example: Heal(10):5
	/// with one script and 0.02 s frames heals 0.04 per frame, which adds up to 10 over 5 s.
	/// </summary>
	public void AddCalories(string value, string updateTime)
	{
		var f = float.Parse(value, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.HungryHandler.HungryLevel.Eat(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void ConsumeCalories(string value, string updateTime)
	{
		var f = float.Parse(value, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.HungryHandler.HungryLevel.Burn(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void Gidrate(string value, string updateTime)
	{
		var f = float.Parse(value, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.HungryHandler.ThirstyLevel.Eat(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void Degidrate(string value, string updateTime)
	{
		var f = float.Parse(value, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.HungryHandler.ThirstyLevel.Burn(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void Heal(string amount, string updateTime)
	{
		var heal = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.DamageHandler.Heal(heal / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void ApplyDamage(string amount, string damageType, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);

		// damageType must name a DamageInfo.DamageType value, or Enum.Parse throws and Update logs
		// the error.
		var type = (DamageInfo.DamageType) Enum.Parse(typeof(DamageInfo.DamageType), damageType);

		damage.Damage = f / t * TimeCounter.Instance.RealTimeDeltaTime;
		damage.Type = type;

		Player.Instance.DamageHandler.Damage (damage);
	}

	public void Irradiate(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.RadiationHandler.Irradiate(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void Deradiate(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.RadiationHandler.Deradiate(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void Detoxicate(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.ToxicityHandler.Detoxicate(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void Toxicate(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.ToxicityHandler.AddToxicity(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void AddBleeding(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.BleedingHandler.AddBleeding(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void RemoveBleeding(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.BleedingHandler.RemoveBleeding(f / t * TimeCounter.Instance.RealTimeDeltaTime);
	}

	public void AddEnergy(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.EnergyHandler.Energy += f / t * TimeCounter.Instance.RealTimeDeltaTime;
	}

	public void ReduceEnergy(string amount, string updateTime)
	{
		var f = float.Parse(amount, CultureInfo.InvariantCulture) / scripts.Count;
		var t = float.Parse(updateTime, CultureInfo.InvariantCulture);
		Player.Instance.EnergyHandler.Energy -= f / t * TimeCounter.Instance.RealTimeDeltaTime;
	}

	/// <summary>
	/// Sets the ratio directly; updateTime is not used, but it lets the appended time match the
	/// parameter count.
	/// </summary>
	public void SetEnergyComsumingScaler(string ratio, string updateTime)
	{
		var r = float.Parse(ratio, CultureInfo.InvariantCulture);
		Player.Instance.EnergyHandler.ConsumingRatio = r;
	}
	#endregion


	private void Update()
	{
		// Finished scripts are removed before advancing, so a script that ends this frame leaves
		// the queue on the next frame.
		scripts.RemoveAll(x => x.ScriptIsFinished);

		for (int i = 0; i < scripts.Count; i++)
		{
			// An exception is logged with the script's name and the loop moves on; the failing
			// script stays queued and is advanced again next frame.
			try
			{
				scripts[i].Advance(this);
			}
			catch (Exception)
			{
				Debug.LogError("Error in script " + scripts[i].scriptName);
			}
		}
	}
}
