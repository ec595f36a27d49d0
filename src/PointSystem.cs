/*
 * Holds the shared score, starting at 10000, and writes it to a Text on the same object after each
 * change. Awake registers the instance through Init, and Start keeps the parent across scene
 * loads. AddPoints and RemovePoints return the new total.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointSystem : Singleton<PointSystem>
{
	public Text pointsTextField;
	public int totalPoints = 10000;

	void Awake ()
	{
		Init(this);
	}

	// Use this for initialization
	void Start ()
	{
		// Replaces any field set in the inspector with the Text on this object.
		pointsTextField = GetComponent<Text>();
		DontDestroyOnLoad(transform.parent.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ResetScore()
	{
		totalPoints = 10000;
		pointsTextField.text = totalPoints.ToString();
	}

	public int GetTotalPoints()
	{
		return totalPoints;
	}

	public int RemovePoints(int points)
	{
		totalPoints -= points;
		pointsTextField.text = totalPoints.ToString();
		return GetTotalPoints();
	}

	public int AddPoints(int points)
	{
		totalPoints += points;
		pointsTextField.text = totalPoints.ToString();
		return GetTotalPoints();
	}
}
