/*
 * Declares the MagnetLine component type, which has no members.
 */
using DG.Tweening;
using UnityEngine;

public class MagnetLine : MonoBehaviour {}
