using UnityEngine;

/// <summary>
/// Marks an effect object, so a fighter can hide the effects it carries.
/// </summary>
public class ParticleWrapper : MonoBehaviour
{
}
