/*
 * Plays the movie named in movieName full screen at start, controls hidden.
 */
using UnityEngine;

public class PlayMovie : MonoBehaviour {
    public string movieName;
    private void Start()
    {
        Handheld.PlayFullScreenMovie(movieName, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
    }
}
