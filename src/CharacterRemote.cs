using UnityEngine;

/// <summary>
/// Marks a remote character: CharacterContainer turns it on for everyone but the own character and
/// moves remote characters itself.
/// </summary>
public class CharacterRemote : MonoBehaviour
{
}
