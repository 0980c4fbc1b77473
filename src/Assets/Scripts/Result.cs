using System;

/// <summary>
/// A finished Career song: its name, time, points and the most points it gives.
/// </summary>
[Serializable]
public class Result
{
	public string SongName;
	public int Time;
	public int Points;
	public int MaxPoints;
	public int Correctness;

	public Result()
	{
	}

	public Result(string songName, int time, int points, int maxPoints)
	{
		SongName = songName;
		Time = time;
		Points = points;
		MaxPoints = maxPoints;
	}
}
