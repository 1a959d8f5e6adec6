public enum AimSprite
{
	Default,
	Choppable,
	Macheteable,
	Mineable,
	Shovelable
}
