// Stand-in for the RAIN AI asset's navigation: tagged graph boxes the scene adds and point look-ups.
using System.Collections.Generic;
using UnityEngine;

namespace RAIN.Navigation
{
    /// <summary>Path finding settings of an AI.</summary>
    public abstract class RAINNavigator { }

    /// <summary>Navigator limited to graphs with the given tags (empty: any graph).</summary>
    public class BasicNavigator : RAINNavigator
    {
        /// <summary>Tags of the graphs this AI may use.</summary>
        public string[] GraphTags { get; set; } = new string[0];
    }

    /// <summary>A navigation graph: the box it covers, its tag and type.</summary>
    public class NavigationGraph
    {
        public NavigationGraph(Bounds bounds, string tag, NavigationManager.GraphType graphType)
        {
            Bounds = bounds;
            Tag = tag;
            GraphType = graphType;
        }

        public Bounds Bounds { get; private set; }

        public string Tag { get; private set; }

        public NavigationManager.GraphType GraphType { get; private set; }
    }

    /// <summary>
    /// The scene's navigation graphs.
    /// </summary>
    public class NavigationManager
    {
        /// <summary>Kinds of graph.</summary>
        public enum GraphType { NavMesh, Waypoint }

        private static NavigationManager s_instance;

        static NavigationManager()
        {
            EngineLoop.Resetting += () => { s_instance = null; };
        }

        /// <summary>The scene's manager.</summary>
        public static NavigationManager Instance
        {
            get { return s_instance ?? (s_instance = new NavigationManager()); }
        }

        /// <summary>Every graph, in the order added.</summary>
        public List<NavigationGraph> NavigationGraphs { get; } = new List<NavigationGraph>();

        /// <summary>Scene: adds a graph covering the box at center with size.</summary>
        public NavigationGraph AddGraph(Vector3 center, Vector3 size, string tag, GraphType graphType)
        {
            NavigationGraph graph = new NavigationGraph(new Bounds(center, size), tag, graphType);
            NavigationGraphs.Add(graph);
            return graph;
        }

        /// <summary>
        /// Graphs of the type whose tag is in aGraphTags (any tag when none given) and whose box holds
        /// the point in x and z and lies within aMaxYOffset of it in y.
        /// </summary>
        public List<NavigationGraph> GraphForPoint(Vector3 aPosition, float aMaxYOffset, GraphType aGraphType, string[] aGraphTags)
        {
            List<NavigationGraph> found = new List<NavigationGraph>();
            foreach (NavigationGraph graph in NavigationGraphs)
            {
                if (graph.GraphType != aGraphType) continue;
                if (aGraphTags != null && aGraphTags.Length > 0 && System.Array.IndexOf(aGraphTags, graph.Tag) < 0) continue;
                Vector3 min = graph.Bounds.min;
                Vector3 max = graph.Bounds.max;
                if (aPosition.x < min.x || aPosition.x > max.x || aPosition.z < min.z || aPosition.z > max.z) continue;
                if (aPosition.y < min.y - aMaxYOffset || aPosition.y > max.y + aMaxYOffset) continue;
                found.Add(graph);
            }
            return found;
        }
    }
}
