/*
 * Tank subclass with no members of its own.
 */
using UnityEngine;

public class Tank_BiofuelExtractor : Tank
{

}
