/*
 * Drives one UI dot marker: it places the dot through its RectTransform, sets its number label,
 * stores a length the caller supplies, and picks its sprite from the targeting state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Reciever_Dot : MonoBehaviour
{
	/// <summary>
	/// The value is whatever SetLengthToPoint last stored; this class never computes it.
	/// </summary>
	public float LengthToPoint
	{
		get
		{
			return this.lengthToPoint;
		}
	}

	private void Awake()
	{
		this.rect = base.GetComponent<RectTransform>();
	}

	public void SetText(string text)
	{
		this.dotNumberText.text = text;
	}

	public void SetLocalPosition(Vector3 localPos)
	{
		this.rect.localPosition = localPos;
	}

	public void SetLengthToPoint(float length)
	{
		this.lengthToPoint = length;
	}

	/// <summary>
	/// Picks the sprite in priority order: the targeted sprite first, then the not-targeted sprite
	/// when the chunk point's rule is a frequency point, then the plain dot. Each branch assigns
	/// only when the sprite differs.
	/// </summary>
	public void SetTargetedByReciever(bool targeted)
	{
		this.targetedByReciever = targeted;
		if (this.targetedByReciever)
		{
			if (this.dotImage.sprite != this.targetedDotSprite)
			{
				this.dotImage.sprite = this.targetedDotSprite;
				return;
			}
		}
		else if (this.chunkPoint != null && this.chunkPoint.rule != null && this.chunkPoint.rule.isFrequencyPoint)
		{
			if (this.dotImage.sprite != this.notTargetedDotSprite)
			{
				this.dotImage.sprite = this.notTargetedDotSprite;
				return;
			}
		}
		else if (this.dotImage.sprite != this.dotSprite)
		{
			this.dotImage.sprite = this.dotSprite;
		}
	}

	[HideInInspector]
	public bool targetedByReciever;

	public ChunkPoint chunkPoint;

	private float lengthToPoint;

	private RectTransform rect;

	[SerializeField]
	private Text dotNumberText;

	[SerializeField]
	private Image dotImage;

	[SerializeField]
	private Sprite dotSprite;

	[SerializeField]
	private Sprite targetedDotSprite;

	[SerializeField]
	private Sprite notTargetedDotSprite;
}
