using UnityEngine;
/// <summary>
/// Mission 3's settings, on "SCR_MIS3": how many escorts the level holds. crearNPCsMis3 and
/// controlExitMis3 ask for it with getNumEscoltas, and the answer comes back in slot 0.
/// </summary>
[System.Serializable]
public class MIS3_SCR : MonoBehaviour {
	public int numEscoltas=3;

	void getNumEscoltas (string[] x) {
		x[0]=string.Empty+numEscoltas;
	}
}
