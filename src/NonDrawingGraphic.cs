/*
 * A UI graphic that draws nothing: its mesh is empty and dirty-marking is ignored.
 */
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
	public override void SetMaterialDirty() {}
	public override void SetVerticesDirty() {}
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}
