public enum AnimatorPropertyType
{
	Float,
	Int,
	Bool,
	Trigger
}
