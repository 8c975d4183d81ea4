// Stand-in for the LWF renderer plug-in (LWF.LWFObject): a movie component that draws nothing and
// keeps the label each movie plays and the root alpha.
using System.Collections.Generic;
using UnityEngine;

namespace LWF
{
    public class Movie
    {
        public int currentFrame = 1;
        public float alpha = 1;
        public string label;
    }

    public class LWF
    {
        internal readonly Dictionary<string, Movie> movies = new Dictionary<string, Movie> { ["_root"] = new Movie() };
        public Movie _root => movies["_root"];
        public Movie SearchMovieInstance(string name)
        {
            if (!movies.TryGetValue(name, out var m)) movies[name] = m = new Movie();
            return m;
        }
        public void StopMovie(string name) => Host.Report("[lwf] stop " + name);
    }

    public class LWFObject : MonoBehaviour
    {
        public LWF lwf;

        /// <summary>
        /// Reads nothing and ignores every argument, unlike the plug-in, which loads the data at
        /// path; it always returns true.
        /// </summary>
        public bool Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate,
            int renderQueueOffset, object camera, object callbacks, bool autoUpdate, bool useAdditionalColor,
            object a, object b, object c, object d, object e, object f, string shaderName)
        {
            lwf = new LWF();
            return true;
        }

        public void GotoAndPlayMovie(string instanceName, string label, bool immortal)
        {
            lwf.SearchMovieInstance(instanceName).label = label;
        }
    }
}
