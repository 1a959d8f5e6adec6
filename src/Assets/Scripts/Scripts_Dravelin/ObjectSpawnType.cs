public enum ObjectSpawnType
{
	Prefab,
	GameObject,
	Pool,
	NetworkBehaviour,
	AssetBundleScene,
	Addressable
}
