/*
 * Applies the serialized sorting layer name to this object's renderer once at Start, setting draw
 * order from the inspector.
 */
using UnityEngine;

public class SortingLayerSetter : MonoBehaviour {
	
	/*********************************************************************/
	[SerializeField]
	private string _sortingLayerName = "Default";
	
	/*********************************************************************/
	void Start()
	{
		this.renderer.sortingLayerName = this._sortingLayerName;
	}
}
