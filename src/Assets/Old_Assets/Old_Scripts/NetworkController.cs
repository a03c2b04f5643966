using UnityEngine;
using UnityEngine.Networking;

public class NetworkContoller : NetworkManager {

}
