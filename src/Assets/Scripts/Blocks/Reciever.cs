using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;

public class Reciever : MonoBehaviour_ID_Network
{
    public static List<Reciever> AllRecievers = new List<Reciever>();

    [HideInInspector]
    public Dravelin_Network network;

    public Battery battery;

    public Transform[] sockets;

    [HideInInspector]
    public Reciever_Antenna[] antennas;

    [SerializeField]
    private TextMeshPro frequencyText;

    [SerializeField]
    private Reciever_Dot dotPrefab;

    [SerializeField]
    private RectTransform radarParent;

    [SerializeField]
    private float radarRange = 1500f;

    [SerializeField]
    private float radarRadius = 100f;

    [SerializeField]
    private float minDistanceToReciever = 2f;

    [SerializeField]
    private float maxDistanceToReciever = 20f;

    [SerializeField]
    private float minDistanceBetweenAntennas = 3f;

    [SerializeField]
    private float maxAltitudeDifference = 1f;

    private int[] frequencyNumbers = new int[3];

    private int frequencyNumberIndex;

    private List<Reciever_Dot> radarDots = new List<Reciever_Dot>();

    private InteractableButton_Network_Forwarder buttonForwarder;

    private bool hasBeenPlaced;

    public RecieverFrequency TargetedFrequency { get; private set; }

    public void OnBlockPlaced()
    {
        hasBeenPlaced = true;
        network = ComponentManager<Dravelin_Network>.Value;
        antennas = new Reciever_Antenna[sockets.Length];
        buttonForwarder = new InteractableButton_Network_Forwarder(GetComponentsInChildren<InteractableButton_Networked>(true));
        AllRecievers.Add(this);
        NetworkIDManager.AddNetworkID(this, typeof(Reciever));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        AllRecievers.Remove(this);
        if (hasBeenPlaced)
        {
            NetworkIDManager.RemoveNetworkID(this, typeof(Reciever));
            foreach (Reciever_Antenna antenna in antennas)
            {
                if (antenna != null)
                {
                    antenna.DisconnectFromReciever();
                }
            }
        }
    }

    private void Update()
    {
        if (!hasBeenPlaced)
        {
            return;
        }
        UpdateAntennaStates();
        bool working = Cheat.ForceRecieverToggle || (battery.On && battery.CanGiveElectricity && HasMaxAntennas() && System.Array.TrueForAll(antennas, a => a.HasValidConnection));
        TargetedFrequency = working ? System.Array.Find(RecieverFrequency.AllFrequencies, f => f.Matches(frequencyNumbers)) : null;
        if (frequencyText != null)
        {
            frequencyText.text = string.Join(string.Empty, frequencyNumbers);
        }
        UpdateRadar(working);
    }

    private void UpdateAntennaStates()
    {
        foreach (Reciever_Antenna antenna in antennas)
        {
            if (antenna == null)
            {
                continue;
            }
            Vector3 offset = antenna.transform.position - base.transform.position;
            float distance = new Vector3(offset.x, 0f, offset.z).magnitude;
            antenna.toCloseToReciever = distance < minDistanceToReciever;
            antenna.toFarAwayFromReciever = distance > maxDistanceToReciever;
            antenna.onSameAltitudeAsReciever = Mathf.Abs(offset.y) <= maxAltitudeDifference;
            antenna.toCloseToOtherAntenna = System.Array.Exists(antennas, other => other != null && other != antenna && Vector3.Distance(other.transform.position, antenna.transform.position) < minDistanceBetweenAntennas);
        }
    }

    private void UpdateRadar(bool working)
    {
        int dotCount = 0;
        ChunkManager chunkManager = ComponentManager<ChunkManager>.Value;
        if (working && chunkManager != null)
        {
            foreach (ChunkPoint point in chunkManager.ChunkPoints)
            {
                Vector3 offset = point.worldPosition - base.transform.position;
                offset.y = 0f;
                if (offset.magnitude > radarRange)
                {
                    continue;
                }
                if (dotCount == radarDots.Count)
                {
                    radarDots.Add(Instantiate(dotPrefab, radarParent));
                }
                Reciever_Dot dot = radarDots[dotCount++];
                dot.gameObject.SetActive(true);
                dot.chunkPoint = point;
                dot.SetLengthToPoint(offset.magnitude);
                dot.SetLocalPosition(new Vector3(offset.x, offset.z, 0f) / radarRange * radarRadius);
                dot.SetTargetedByReciever(TargetedFrequency != null && point.rule != null && point.rule.chunkPointType == TargetedFrequency.chunkPointType);
            }
        }
        for (int i = dotCount; i < radarDots.Count; i++)
        {
            radarDots[i].SetTargetedByReciever(false);
            radarDots[i].gameObject.SetActive(false);
        }
    }

    public Reciever_Dot[] GetRecieverRadarDots()
    {
        return radarDots.FindAll(dot => dot.gameObject.activeSelf).ToArray();
    }

    public bool HasMaxAntennas()
    {
        return System.Array.TrueForAll(antennas, antenna => antenna != null);
    }

    public bool AddAntenna(Reciever_Antenna antenna)
    {
        for (int i = 0; i < antennas.Length; i++)
        {
            if (antennas[i] == null)
            {
                antennas[i] = antenna;
                antenna.socketNumber = i;
                return true;
            }
        }
        return false;
    }

    public void RemoveAntenna(Reciever_Antenna antenna)
    {
        int index = System.Array.IndexOf(antennas, antenna);
        if (index >= 0)
        {
            antennas[index] = null;
        }
    }

    public void SetFrequencyIndexCheat(int index)
    {
        frequencyNumbers = (int[])RecieverFrequency.AllFrequencies[index].numbers.Clone();
    }

    private bool ButtonPress(int buttonIndex)
    {
        switch (buttonIndex)
        {
        case 0:
            frequencyNumberIndex = (frequencyNumberIndex + 1) % frequencyNumbers.Length;
            return true;
        case 1:
            frequencyNumbers[frequencyNumberIndex] = (frequencyNumbers[frequencyNumberIndex] + 1) % 10;
            return true;
        case 2:
            if (!battery.On && !battery.CanGiveElectricity)
            {
                return false;
            }
            battery.On = !battery.On;
            return true;
        default:
            return false;
        }
    }

    public void Restore(RGD_Reciever rgdReciever)
    {
        if (rgdReciever.frequencyNumbers != null)
        {
            frequencyNumbers = rgdReciever.frequencyNumbers;
        }
        frequencyNumberIndex = rgdReciever.frequencyNumberIndex;
        if (rgdReciever.batteryUses >= 0)
        {
            battery.Insert(null, rgdReciever.batteryUses);
        }
        battery.On = rgdReciever.batteryOn;
        if (rgdReciever.antennaBlockIndexes == null)
        {
            return;
        }
        foreach (int antennaIndex in rgdReciever.antennaBlockIndexes)
        {
            Block antennaBlock = (antennaIndex >= 0) ? BlockCreator.GetBlockByObjectIndex((uint)antennaIndex) : null;
            Reciever_Antenna antenna = (antennaBlock != null) ? antennaBlock.GetComponent<Reciever_Antenna>() : null;
            if (antenna != null)
            {
                antenna.ConnectToReciever(this);
            }
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_Reciever(RGDType.Block, this, frequencyNumbers, frequencyNumberIndex);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
        case Messages.InteractableButtonPress:
        {
            Message_InteractableButtonPress pressMessage = msg as Message_InteractableButtonPress;
            if (pressMessage.success)
            {
                pressMessage.success = ButtonPress(pressMessage.buttonIndex);
            }
            buttonForwarder.HandleMessage(pressMessage);
            return true;
        }
        case Messages.Reciever_Antenna_Connect:
        {
            Block antennaBlock = BlockCreator.GetBlockByObjectIndex((msg as Message_Reciever_Antenna).antennaObjectIndex);
            Reciever_Antenna antenna = (antennaBlock != null) ? antennaBlock.GetComponent<Reciever_Antenna>() : null;
            return antenna != null && antenna.ConnectToReciever(this);
        }
        case Messages.Battery_Insert:
        case Messages.Battery_Take:
        case Messages.Battery_Update:
        case Messages.Battery_OnOff:
            return battery.OnBatteryMessage(msg);
        }
        return base.Deserialize(msg, remoteID);
    }
}
