using UnityEngine;
/// <summary>
/// Carries only a socket name; it has no behaviour of its own.
/// </summary>
public class ParticleSetting:MonoBehaviour {

    public string socketName;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
