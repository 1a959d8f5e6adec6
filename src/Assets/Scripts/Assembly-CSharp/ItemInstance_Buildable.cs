using System;

[Serializable]
public class ItemInstance_Buildable
{
	public bool Placeable;

	public bool Paintable;

	public bool DecorationPaint;

	public PaintMode PaintMode;

	public Axis PrimaryPaintAxis;
}
