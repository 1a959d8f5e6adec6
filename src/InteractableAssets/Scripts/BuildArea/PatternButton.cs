using UnityEngine;

public class PatternButton : MonoBehaviour
{
	public static PatternButton CurrentButton;

	public SO_Pattern pattern;

	public void Select()
	{
		CurrentButton = this;
	}
}
