/*
 * Raises RectTransformDimensionsChange whenever Unity reports that this UI object's rect size
 * changed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ContentSizeNotify : UIBehaviour
{
	public event EventHandler<EventArgs> RectTransformDimensionsChange;

	protected override void OnRectTransformDimensionsChange()
	{
		if(RectTransformDimensionsChange != null)
		{
			RectTransformDimensionsChange(this, EventArgs.Empty);
		}
	}
}
