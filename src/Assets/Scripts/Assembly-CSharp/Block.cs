using System.Reflection;
using UnityEngine;

public class Block : MonoBehaviour_ID_Network
{
	public Item_Base buildableItem;

	public Item_Base itemToReturnOnDestroy;

	public bool canBeRemoved = true;

	[SerializeField]
	private bool walkable;

	[SerializeField]
	private int maxHealth = 100;

	[SerializeField]
	private GameObject reinforcedModel;

	private float health;

	private bool reinforced;

	private bool hasBeenPlaced;

	private MaterialPropertyBlock propertyBlock;

	public SO_ColorValue currentColorA { get; private set; }

	public SO_ColorValue currentColorB { get; private set; }

	public SO_ColorValue currentPatternColorA { get; private set; }

	public SO_ColorValue currentPatternColorB { get; private set; }

	public uint currentPatternIndex1 { get; private set; }

	public uint currentPatternIndex2 { get; private set; }

	public int MaxHealth
	{
		get
		{
			return maxHealth;
		}
	}

	public float Health
	{
		get
		{
			return health;
		}
	}

	public bool Reinforced
	{
		get
		{
			return reinforced;
		}
		set
		{
			reinforced = value;
			if (reinforcedModel != null)
			{
				reinforcedModel.SetActive(value);
			}
		}
	}

	protected virtual void Awake()
	{
		health = maxHealth;
	}

	protected virtual void Start()
	{
		if (!hasBeenPlaced && GameManager.Singleton != null && base.transform.parent == GameManager.Singleton.lockedPivot)
		{
			BlockCreator.PlaceSceneBlock(this);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		BlockCreator.GetPlacedBlocks().Remove(this);
	}

	public bool IsWalkable()
	{
		return walkable;
	}

	public bool IsValidSerialization()
	{
		return hasBeenPlaced && buildableItem != null;
	}

	public void SetHealth(float value)
	{
		health = Mathf.Clamp(value, 0f, maxHealth);
	}

	public void SetOnOffColliderState(bool state)
	{
		foreach (Collider collider in GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = state;
		}
	}

	public virtual void OnFinishedPlacement()
	{
		hasBeenPlaced = true;
		foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
		{
			IBlockPlaced blockPlaced = behaviour as IBlockPlaced;
			if (blockPlaced != null)
			{
				blockPlaced.OnBlockPlaced();
				continue;
			}
			MethodInfo method = behaviour.GetType().GetMethod("OnBlockPlaced", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(behaviour, null);
			}
		}
	}

	public virtual void SetInstanceColorAndPattern(SO_ColorValue primary, SO_ColorValue secondary, int paintSide, uint patternIndex)
	{
		if (paintSide == 1 || paintSide == 3)
		{
			currentColorA = primary;
			currentPatternColorA = secondary;
			currentPatternIndex1 = patternIndex;
		}
		if (paintSide == 2 || paintSide == 3)
		{
			currentColorB = primary;
			currentPatternColorB = secondary;
			currentPatternIndex2 = patternIndex;
		}
		if (propertyBlock == null)
		{
			propertyBlock = new MaterialPropertyBlock();
		}
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.GetPropertyBlock(propertyBlock);
			if (currentColorA != null)
			{
				propertyBlock.SetColor("_Side1_Base", currentColorA.paintColor);
			}
			if (currentPatternColorA != null)
			{
				propertyBlock.SetColor("_Side1_Pattern", currentPatternColorA.paintColor);
			}
			if (currentColorB != null)
			{
				propertyBlock.SetColor("_Side2_Base", currentColorB.paintColor);
			}
			if (currentPatternColorB != null)
			{
				propertyBlock.SetColor("_Side2_Pattern", currentPatternColorB.paintColor);
			}
			propertyBlock.SetFloat("_Pattern1Index", currentPatternIndex1);
			propertyBlock.SetFloat("_Pattern2Index", currentPatternIndex2);
			renderer.SetPropertyBlock(propertyBlock);
		}
	}

	public virtual bool HasColor(SO_ColorValue primary, SO_ColorValue secondary, int side, uint patternIndex)
	{
		bool sideA = IsSame(primary, currentColorA) && IsSame(secondary, currentPatternColorA) && patternIndex == currentPatternIndex1;
		bool sideB = IsSame(primary, currentColorB) && IsSame(secondary, currentPatternColorB) && patternIndex == currentPatternIndex2;
		switch (side)
		{
		case 1:
			return sideA;
		case 2:
			return sideB;
		default:
			return sideA && sideB;
		}
	}

	private static bool IsSame(SO_ColorValue color, SO_ColorValue other)
	{
		if (color == null || other == null)
		{
			return color == other;
		}
		return color.IsSameColor(other);
	}

	public virtual RGD_Block GetBlockCreationData()
	{
		return new RGD_Block(RGDType.Block, this);
	}

	public override RGD Serialize_Save()
	{
		if (!IsValidSerialization())
		{
			return null;
		}
		return GetBlockCreationData();
	}
}
