/*
 * Colours the finish green while the score is at least 10000 and red otherwise. A Player entering
 * at that score resets the score and loads nextLevel.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
	public MeshRenderer mr;
	public Material finishGreenMat, finishRedMat;
	public string nextLevel = "Playground";

	public void Update()
	{
		if(Singleton<PointSystem>.Instance.GetTotalPoints() >= 10000)
		{
			mr.sharedMaterial = finishGreenMat;
		}
		else
		{
			mr.sharedMaterial = finishRedMat;
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		Player player = collider.GetComponent<Player>();

		if (player != null && Singleton<PointSystem>.Instance.GetTotalPoints() >= 10000)
		{
			Singleton<PointSystem>.Instance.ResetScore();
			Application.LoadLevel(nextLevel);
		}
	}
}
