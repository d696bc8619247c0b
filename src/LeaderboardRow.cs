/*
 * Displays one leaderboard entry in three text meshes, with a highlight object marking the
 * player's own row.
 */
using UnityEngine;

public class LeaderboardRow : MonoBehaviour
{
	
	[SerializeField] tk2dTextMesh rowRank;
	[SerializeField] tk2dTextMesh rowName;
	[SerializeField] tk2dTextMesh rowScore;

	[SerializeField] GameObject highlight;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// The rank text keeps its colour.
	/// </summary>
	public void SetColor(Color color)
	{
		rowName.color = color;
		rowScore.color = color;
	}

	public void UpdateField(string rank, string name, string score, bool isPlayer)
	{
		print("UPDATE FIELD: [" + rank + "][" + name + "][" + score + "]");
		rowRank.text = rank.ToString();
		rowName.text = name;
		rowScore.text = score.ToString();
		highlight.SetActive(isPlayer);
	}
	
	/// <summary>
	/// The highlight is left as it was; only UpdateField sets it.
	/// </summary>
	public void ClearField()
	{
		rowRank.text = string.Empty;
		rowName.text = string.Empty;
		rowScore.text = string.Empty;
	}
}
