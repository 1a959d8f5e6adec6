/*
 * Detects a finished tiki totem when its head piece is placed and plays the completion sequence.
 * On the host, a delayed check raycasts downward for stacked pieces. If they read HEAD, MID2,
 * MID1, FEET from top to bottom, it sends the pieces' block indexes to the other peers and starts
 * a spin coroutine. The coroutine aligns the pieces stage by stage, spins them in alternating
 * directions while speeding up, and plays particles. On the host it then swaps the pieces for one
 * completed totem block carrying the mask as a trophy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class TikiPole_Head : TikiPole_Piece, IBlockPlaced
{
	[Serializable]
	public class Message_TikiPoleComplete : Message_NetworkBehaviour
	{
		public uint[] pieceBlockIndexes;

		/// <summary>
		/// Only pieces that exist and have a block add an index, so the array can be shorter than
		/// tikis.
		/// </summary>
		public Message_TikiPoleComplete(Messages type, MonoBehaviour_Network behaviour, TikiPole_Piece[] tikis)
			: base(type, behaviour)
		{
			List<uint> list = new List<uint>();
			for (int i = 0; i < tikis.Length; i++)
			{
				TikiPole_Piece tikiPole_Piece = tikis[i];
				if (!(tikiPole_Piece == null) && !(tikiPole_Piece.block == null))
				{
					list.Add(tikis[i].block.ObjectIndex);
				}
			}
			pieceBlockIndexes = list.ToArray();
		}
	}

	/// <summary>
	/// The pieces below the head must lie within this ray length to be found.
	/// </summary>
	[SerializeField]
	private float tikiPiecesCheckDownwardsRange = 5f;

	[SerializeField]
	private Item_Base completedTotem;

	[SerializeField]
	private Item_Base tikiMask;

	[SerializeField]
	private float spinSpeed = 5f;

	[SerializeField]
	private ParticleSystem completeTikiParticles;

	[SerializeField]
	private StudioEventEmitterSustain emitter_spin;

	[SerializeField]
	private FMODUnity.StudioEventEmitter emitter_finishSpin;

	/// <summary>
	/// OnPlacementCheck fills this array top-down, with this head first.
	/// </summary>
	public TikiPole_Piece[] polePieces;

	private static TIKIPIECEINDEX[] targetTikiPoleStructure = new TIKIPIECEINDEX[4]
	{
		TIKIPIECEINDEX.HEAD,
		TIKIPIECEINDEX.MID2,
		TIKIPIECEINDEX.MID1,
		TIKIPIECEINDEX.FEET
	};

	private Network_Player hostPlayer;

	void IBlockPlaced.OnBlockPlaced()
	{
		if (Dravelin_Network.IsHost)
		{
			hostPlayer = ComponentManager<Network_Player>.Value;
			// The check runs one second later. Invoke finds the method by its name string, so
			// renaming OnPlacementCheck breaks this call.
			Invoke("OnPlacementCheck", 1f);
		}
	}

	public void StartSpinningPieces()
	{
		StartCoroutine(SpinPieces());
	}

	private IEnumerator SpinPieces()
	{
		AchievementHandler.UnlockAchievement(AchievementType.ach_tiki_completed);
		bool pieceIsNull = false;
		int currentIterator = 0;
		emitter_spin?.Play();
		// In stage n, pieces 0..n each turn toward the yaw of the piece below them. The stage
		// advances once all n+1 pieces are within 0.1 degrees. With four pieces this runs stages
		// 0, 1 and 2, so the whole stack ends at the bottom piece's yaw.
		while (currentIterator + 1 < polePieces.Length)
		{
			int num = 0;
			for (int i = 0; i < currentIterator + 1; i++)
			{
				// A missing piece ends both loops and skips the fast spin, but the particles and
				// the host replacement still run.
				if (polePieces[i] == null || i + 1 >= polePieces.Length || polePieces[i + 1] == null)
				{
					pieceIsNull = true;
					break;
				}
				Transform transform = polePieces[i].transform;
				Transform transform2 = polePieces[i + 1].transform;
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, Mathf.MoveTowardsAngle(transform.localEulerAngles.y, transform2.localEulerAngles.y, Time.deltaTime * spinSpeed), transform.localEulerAngles.z);
				if (emitter_spin != null)
				{
					emitter_spin.eventEmitter.transform.position = transform.position;
				}
				if (Mathf.Abs(transform.localEulerAngles.y - transform2.localEulerAngles.y) <= 0.1)
				{
					transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform2.localEulerAngles.y, transform.localEulerAngles.z);
					num++;
				}
			}
			if (pieceIsNull)
			{
				break;
			}
			if (num == currentIterator + 1)
			{
				currentIterator++;
				emitter_spin?.Stop();
				// There is a half-second pause between stages, with the spin sound stopped.
				yield return new WaitForSeconds(0.5f);
				emitter_spin?.Play();
			}
			yield return null;
		}
		if (!pieceIsNull)
		{
			emitter_finishSpin?.Play();
			float num2 = spinSpeed;
			// The speed eases from spinSpeed toward ten times spinSpeed. With spinSpeed 5 it
			// climbs from 5 toward 50, and once it is within 0.001 it snaps to exactly 50, which
			// ends the loop after one more pass.
			float num3 = spinSpeed * 10f;
			TikiPole_Piece tikiPole_Piece = polePieces[polePieces.Length - 1];
			float num4 = ((tikiPole_Piece != null) ? tikiPole_Piece.transform.localEulerAngles.y : float.MaxValue);
			while (num2 != num3)
			{
				num2 = Mathf.Lerp(num2, num3, Time.deltaTime * 5f);
				if (Mathf.Abs(num2 - num3) < 0.001f)
				{
					num2 = num3;
				}
				for (int j = 0; j < polePieces.Length; j++)
				{
					TikiPole_Piece tikiPole_Piece2 = polePieces[j];
					if (!(tikiPole_Piece2 == null))
					{
						if (num2 != num3)
						{
							Vector3 localEulerAngles = tikiPole_Piece2.transform.localEulerAngles;
							// Even-index pieces turn in the negative direction and odd-index
							// pieces in the positive one, so neighbouring pieces counter-rotate.
							localEulerAngles.y += Time.deltaTime * num2 * ((float)((j % 2 != 0) ? 1 : (-1)));
							tikiPole_Piece2.transform.localEulerAngles = localEulerAngles;
						}
						else if (num4 != float.MaxValue)
						{
							// On the last pass every piece takes the yaw the bottom piece had
							// before the fast spin, if that piece exists.
							Vector3 localEulerAngles2 = tikiPole_Piece2.transform.localEulerAngles;
							localEulerAngles2.y = num4;
							tikiPole_Piece2.transform.localEulerAngles = localEulerAngles2;
						}
					}
				}
				yield return null;
			}
			if (emitter_finishSpin != null)
			{
				emitter_finishSpin.Stop();
			}
		}
		if (completeTikiParticles != null)
		{
			completeTikiParticles.transform.SetParentSafe(base.transform.parent);
			completeTikiParticles.Play();
		}
		// Only the host replaces the blocks; clients skip this step.
		if (Dravelin_Network.IsHost)
		{
			ReplaceTotemPiecesWithCompletedPrefab();
		}
		emitter_spin?.StopHard();
	}

	private void OnPlacementCheck()
	{
		if (!Dravelin_Network.IsHost)
		{
			return;
		}
		if (hostPlayer == null)
		{
			hostPlayer = ComponentManager<Network_Player>.Value;
			if (hostPlayer == null)
			{
				Debug.LogError("Host player is null, when checking for tikipole completion.");
			}
		}
		polePieces = FindTikisUnderneath(tikiPiecesCheckDownwardsRange);
		// DoesOrderMatch needs exactly four non-null pieces in the target order, so any extra
		// piece found under the stack also makes the check fail.
		if (polePieces != null && DoesOrderMatch(polePieces, targetTikiPoleStructure))
		{
			Message_TikiPoleComplete p_msg = new Message_TikiPoleComplete(Messages.TikiPoleCompleted, hostPlayer.Network.NetworkIDManager, polePieces);
			hostPlayer.Network.RPC(p_msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			StartSpinningPieces();
		}
	}

	private void ReplaceTotemPiecesWithCompletedPrefab()
	{
		TikiPole_Piece[] array = polePieces;
		foreach (TikiPole_Piece tikiPole_Piece in array)
		{
			if (!(tikiPole_Piece == null))
			{
				BlockCreator.RemoveBlockNetwork(tikiPole_Piece.block);
			}
		}
		TikiPole_Piece tikiPieceByTikiIndex = GetTikiPieceByTikiIndex(polePieces, TIKIPIECEINDEX.FEET);
		if (tikiPieceByTikiIndex == null)
		{
			Debug.LogError("Unable to find tikifeet, wont swap for tikipole :(");
		}
		// Without a feet piece, the totem goes four units (structure length 4 times 1) below the
		// head along the head's up axis, with the head's rotation.
		Vector3 position = ((tikiPieceByTikiIndex != null) ? tikiPieceByTikiIndex.transform.localPosition : (base.transform.position - base.transform.up * ((float)targetTikiPoleStructure.Length * 1f)));
		Vector3 localEulerAngles = ((tikiPieceByTikiIndex != null) ? tikiPieceByTikiIndex.transform.localEulerAngles : base.transform.localEulerAngles);
		// Creates the completed totem block. If it contains a TrophyHolder, the tiki mask is
		// placed on it over the network.
		TrophyHolder componentInChildren = hostPlayer.BlockCreator.CreateBlockCheat(completedTotem, position, localEulerAngles).GetComponentInChildren<TrophyHolder>();
		if (componentInChildren != null)
		{
			componentInChildren.PlaceTrophyNetworked(null, tikiMask);
		}
	}
}
