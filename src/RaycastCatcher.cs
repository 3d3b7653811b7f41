/*
 * Graphic with dirty marking disabled, so no mesh or material rebuilds are requested.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastCatcher : Graphic
{
	public override void SetMaterialDirty()
	{
		return;
	}

	public override void SetVerticesDirty()
	{
		return;
	}
}
