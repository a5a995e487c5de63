/*
 * Holds an inventory entry's name and the scene actions tied to it.
 */
using UnityEngine;

public class InventoryObject {
	
	public string name;
	public SceneObjectActions actions;
	
}
