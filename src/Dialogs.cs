using System.Collections.Generic;
using Assets.Project.Scripts.Base.Scene.Dialog;

/// <summary>
/// Dialogs of the location: the player picks a line of the current node, its scenario plays, then the next choices open
/// </summary>
public class Dialogs
{
	public List<DialogItem>	DialogItems;

	private DialogItem		playDialog = null;

	public Dialogs()
	{
	}

	/// <summary>
	/// Start the dialog with this name hash; true if found
	/// </summary>
	public bool PlayDialog(int dialogId)
	{
		DialogItem dialog = FindDialog(dialogId);
		if (null == dialog)
		{
			return false;
		}
		dialog.RemoveEmptyItem();
		playDialog = dialog;
		return true;
	}

	/// <summary>
	/// Text ids of the enabled choices of the dialog's current node
	/// </summary>
	public List<int> GetItemsDialog(int dialogId)
	{
		List<int> items = new List<int>();
		DialogItem dialog = FindDialog(dialogId);
		if (null != dialog)
		{
			DialogNode node = dialog.GetCurrentNode();
			if (null != node)
			{
				foreach (DialogNodeItem item in node.DialogNodeItems)
				{
					if (item.Enable)
					{
						items.Add(item.Text.GetHashCode());
					}
				}
			}
		}
		return items;
	}

	/// <summary>
	/// Choose the line-th enabled choice of the current node
	/// </summary>
	/// <returns>the scenario of the choice, null if none</returns>
	public string PlayItemDialog(int dialogId, int line)
	{
		DialogItem dialog = FindDialog(dialogId);
		if (null == dialog)
		{
			return null;
		}
		DialogNode node = dialog.GetCurrentNode();
		if (null == node)
		{
			return null;
		}
		DialogNodeItem chosen = null;
		int index = 0;
		foreach (DialogNodeItem item in node.DialogNodeItems)
		{
			if (item.Enable)
			{
				if (index == line)
				{
					chosen = item;
					break;
				}
				index++;
			}
		}
		if (null == chosen)
		{
			return null;
		}
		if (chosen.RemoveSelfAfterPlay)
		{
			chosen.Enable = false;
		}
		if (!string.IsNullOrEmpty(chosen.TransitionToNode))
		{
			dialog.TransitionNode(chosen.TransitionToNode);
		}
		dialog.RemoveEmptyItem();
		// The dialog ends on an exit line, or when its current node has nothing left to offer
		if (chosen.Exit || 0 == dialog.GetCurrentNode().GetCountItems())
		{
			if (dialog == playDialog)
			{
				playDialog = null;
			}
		}
		return chosen.Scenario;
	}

	/// <summary>
	/// True while a dialog runs
	/// </summary>
	public bool IsPlay()
	{
		return null != playDialog;
	}

	private DialogItem FindDialog(int dialogId)
	{
		if (null != DialogItems)
		{
			foreach (DialogItem dialog in DialogItems)
			{
				if (dialogId == dialog.NameDialog.GetHashCode())
				{
					return dialog;
				}
			}
		}
		return null;
	}
}
