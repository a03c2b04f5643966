/*
 * Declares a network manager subclass with no added members or overrides.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkController : NetworkManager {

}
