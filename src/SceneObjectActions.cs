using System.Collections.Generic;
using Assets.Project.Scripts.Base.Scenario;
using Base.Scene.Delineation;

/// <summary>
/// Scenarios of an object per action; each action has a list of variants played one after another, the last one repeats
/// </summary>
public class SceneObjectActions
{
	/// <summary>
	/// Reactions to the items (and to vasly) used on the object
	/// </summary>
	public List<ToObject>	toObjectString = null;

	private List<string>[]	scenarios = new List<string>[(int)Action.defaultScenarios + 1];
	private int[]			variants = new int[(int)Action.defaultScenarios + 1];
	private Dictionary<string, int>	toObjectVariants = new Dictionary<string, int>();

	/// <summary>
	/// Set the variants of an action
	/// </summary>
	public void Set(Action action, List<string> scenarioVariants)
	{
		scenarios[(int)action] = scenarioVariants;
		variants[(int)action] = 0;
	}

	/// <summary>
	/// The current variant for the action, null if none; advance moves to the next variant, staying on the last
	/// </summary>
	public string GetScenarioString(Action action, bool advance)
	{
		return GetVariant(scenarios[(int)action], ref variants[(int)action], advance);
	}

	/// <summary>
	/// The object's reaction to the item, null if none
	/// </summary>
	public string GetScenarioToObjectString(string itemName)
	{
		if (string.IsNullOrEmpty(itemName) || null == toObjectString)
		{
			return null;
		}
		foreach (ToObject toObject in toObjectString)
		{
			if (itemName == toObject.name)
			{
				int variant;
				toObjectVariants.TryGetValue(itemName, out variant);
				string scenario = GetVariant(toObject.toAction, ref variant, true);
				toObjectVariants[itemName] = variant;
				return scenario;
			}
		}
		return null;
	}

	private static string GetVariant(List<string> list, ref int variant, bool advance)
	{
		if (null == list || 0 == list.Count)
		{
			return null;
		}
		string scenario = list[variant];
		if (advance && (variant + 1 < list.Count))
		{
			variant++;
		}
		if (string.IsNullOrEmpty(scenario))
		{
			return null;
		}
		return scenario;
	}
}
