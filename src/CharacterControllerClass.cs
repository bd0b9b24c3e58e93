/*
 * Serializable movement tuning for a character (speed, gravity scale, slip, ground distance), plus
 * hidden runtime state: direction, grounded flag and fall velocity.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]
public class CharacterControllerClass {
	
	public float Speed = 1.5f;
	public float GravityMult = 1.0f;
	public float Slip = 10.0f;
	public float DistanceToGround = 0.1f;
	[HideInInspector] public Vector3 MoveDirection = Vector3.zero;
	[HideInInspector] public bool IsGrounded = false;
	[HideInInspector] public float FallVelocity = 0.0f;
}
