/*
 * Finds routes between levels on a grid map with A* search. The inspector rows are copied into an
 * int grid in reverse order. In that grid, -1 is a wall, values of 1000 and above are walkable
 * cells that are not levels, and other values are level numbers. GetPath finds the two levels,
 * runs FindPath with unit steps and a Manhattan-distance estimate over four neighbours, and
 * returns the level numbers passed on the way. ShowAStarLabyrinth lays the same grid out as labels
 * so it can be checked by eye.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Obneria.Ui.Components;
using UnityEngine;
using Plugins.Extensions.NGUI.Scripts.UI;
using Random = UnityEngine.Random;

namespace Obneria.Ui.Components
{
    public class AStar : MonoBehaviour
    {
        /// <summary>
        /// Inspector rows; each one is copied into a grid whose width is the length of the first
        /// row.
        /// </summary>
        [SerializeField] private MapRoute[] _rows;

        [Header("Visible test")]
        [SerializeField] private GameObject _level;
        [SerializeField] private Transform _panelForTest;
        
        private GameObject[,] _blocks;
        /// <summary>
        /// Set when a requested level is not on the grid; GetPath then returns an empty list.
        /// </summary>
        public bool Error;

        /// <summary>
        /// Search node: PathLengthFromStart is the cost so far, HeuristicEstimatePathLength the
        /// Manhattan estimate, and their sum orders the open set; CameFrom links back toward the
        /// start.
        /// </summary>
        public class PathNode
        {
            public MyPoint Position { get; set; }
            public int PathLengthFromStart { get; set; }
            public PathNode CameFrom { get; set; }
            public int HeuristicEstimatePathLength { get; set; }
            
            public int EstimateFullPathLength 
            {
                get { return this.PathLengthFromStart + this.HeuristicEstimatePathLength; }
            }
        }

        public class MyPoint
        {
            public int X;
            public int Y;

            public MyPoint(int x, int y)
            {
                X = x;
                Y = y;
            }
            
            /// <summary>
            /// Points are equal when their coordinates match, which FindPath relies on to match
            /// positions across separate node objects.
            /// </summary>
            public static bool operator ==(MyPoint left, MyPoint right)
            {
                return left.X == right.X && left.Y == right.Y;
            }

            public static bool operator !=(MyPoint left, MyPoint right)
            {
                return !(left == right);
            }
        }

        /// <summary>
        /// Places one label per grid cell at 80-unit spacing from (-400, -200). The row sets y, so
        /// grid row 0 sits lowest; cell [1,2] lands at (-240, -120). Walls show *, and cells of
        /// 1000 or more show -.
        /// </summary>
        public void ShowAStarLabyrinth()
        {
            _panelForTest.gameObject.SetActive(true);
            var field = GetField();
            _blocks = new GameObject[field.GetLength(0), field.GetLength(1)];
            for (var i = 0; i < field.GetLength(0); i++)
            {
                for (var j = 0; j < field.GetLength(1); j++)
                {
                    _blocks[i, j] = Instantiate(_level, _panelForTest, false);
                    if (field[i, j] >= 1000)
                        _blocks[i, j].GetComponent<UILabel>().text = "-";
                    else if (field[i, j] != -1)
                    {
                        _blocks[i, j].GetComponent<UILabel>().text = field[i, j].ToString();
                    }
                    else
                        _blocks[i, j].GetComponent<UILabel>().text = "*";
                    _blocks[i, j].transform.localPosition = new Vector3(-400 + j * 80, -200 + i * 80);
                }
            }                
        }

        public List<int> GetPath(int from, int to)
        {
            D.Log("from=", from);
            D.Log("to=", to);
            var field = GetField();
            var fromPoint = GetPointByLevel(field, from);
            var toPoint = GetPointByLevel(field, to);
            var path = FindPath(field, fromPoint, toPoint);
            var newPath = new List<int>();
            if (path != null)
                for (var i = 0; i < path.Count; i++)
                {
                    // Keeps only level cells and drops walkable cells of 1000 or more; the start
                    // and goal are included because the path runs from one to the other.
                    if (field[path[i].X, path[i].Y] >= 0 && field[path[i].X, path[i].Y] < 1000)
                        newPath.Add(field[path[i].X, path[i].Y]);
                }    
            return newPath;
        }

        private List<MyPoint> FindPath(int[,] field, MyPoint start, MyPoint goal)
        {
            var closedSet = new Collection<PathNode>();
            var openSet = new Collection<PathNode>();
            
            var startNode = new PathNode()
            {
                Position = start,
                CameFrom = null,
                PathLengthFromStart = 0,
                HeuristicEstimatePathLength = GetHeuristicPathLength(start, goal)
            };
            

            // -1 means the start or goal point is missing, so no search is run.
            if (startNode.HeuristicEstimatePathLength == -1) {
                return null;
            }

            openSet.Add(startNode);
            while (openSet.Count > 0)
            {
                // Picks the node with the lowest estimated total; OrderBy is stable, so ties go to
                // the node added first.
                var currentNode = openSet.OrderBy(node =>
                  node.EstimateFullPathLength).First();
                // With unit steps and a Manhattan estimate that never overestimates on a four-way
                // grid, the path found when the goal is first picked is a shortest one.
                if (currentNode.Position == goal)
                    return GetPathForNode(currentNode);
                
                openSet.Remove(currentNode);
                closedSet.Add(currentNode);
                foreach (var neighbourNode in GetNeighbours(currentNode, goal, field))
                {
                    // Positions that have already been expanded are skipped.
                    if (closedSet.Count(node => node.Position == neighbourNode.Position) > 0)
                        continue;
                    var openNode = openSet.FirstOrDefault(node =>
                      node.Position == neighbourNode.Position);
                    // A position already in the open set keeps its node, but takes this route when
                    // it is shorter.
                    if (openNode == null)
                        openSet.Add(neighbourNode);
                    else
                        if (openNode.PathLengthFromStart > neighbourNode.PathLengthFromStart)
                    {
                        openNode.CameFrom = currentNode;
                        openNode.PathLengthFromStart = neighbourNode.PathLengthFromStart;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans rows and then columns, and returns the first cell holding the level, or null when
        /// the level is absent.
        /// </summary>
        private MyPoint GetPointByLevel(int[,] field, int level)
        {
            for (var i = 0; i < field.GetLength(0); i++)
            {
                for (var j = 0; j < field.GetLength(1); j++)
                {
                    if (field[i, j] == level)
                        return new MyPoint(i, j);
                }
            }

            return null;
        }

        private int[,] GetField()
        {
            var field = new int[_rows.Length, _rows[0].Levels.Length];
            for (var i = 0; i < _rows.Length; i++)
            {
                for (var j = 0; j < _rows[i].Levels.Length; j++)
                {
                    // Reverses the row order: with three rows, grid row 0 is _rows[2].
                    field[i, j] = _rows[_rows.Length - i - 1].Levels[j];
                }
            }
            return field;
        }

        private Collection<PathNode> GetNeighbours(PathNode pathNode,
        MyPoint goal, int[,] field)
        {
            var result = new Collection<PathNode>();
            // Neighbours are produced in the order +X, -X, +Y, -Y, which sets the tie order in the
            // open set.
            var neighbourPoints = new MyPoint[4];
                neighbourPoints[0] = new MyPoint(pathNode.Position.X+1, pathNode.Position.Y);
                neighbourPoints[1] = new MyPoint(pathNode.Position.X-1, pathNode.Position.Y);
                neighbourPoints[2] = new MyPoint(pathNode.Position.X, pathNode.Position.Y+1);
                neighbourPoints[3] = new MyPoint(pathNode.Position.X, pathNode.Position.Y-1);
            
            foreach (var point in neighbourPoints)
            {
                //проверяем, что не вышли за границы карты
                if (point.X < 0 || point.X >= field.GetLength(0))
                    continue;
                if (point.Y < 0 || point.Y >= field.GetLength(1))
                    continue;
                //проверяем, что по клетке можно ходить
                if (field[point.X, point.Y] == -1)
                    continue;

                // Each step adds GetDistanceBetweenNeighbours, a constant 1, so the cost so far
                // counts cells from the start.
                var neighbourNode = new PathNode()
                {
                    Position = point,
                    CameFrom = pathNode,
                    PathLengthFromStart = pathNode.PathLengthFromStart +
                    GetDistanceBetweenNeighbours(),
                    HeuristicEstimatePathLength = GetHeuristicPathLength(point, goal)
                };
                result.Add(neighbourNode);
            }
            return result;
        }

        private int GetDistanceBetweenNeighbours()
        {
            return 1;
        }

        /// <summary>
        /// A null point from GetPointByLevel throws here; the exception is caught, Error is set,
        /// and -1 tells FindPath to give up.
        /// </summary>
        private int GetHeuristicPathLength(MyPoint from, MyPoint to)
        {
            try
            {
                return Math.Abs(from.X - to.X) + Math.Abs(from.Y - to.Y);
            }
            catch (NullReferenceException)
            {
                Error = true;
                return -1;
            }
        }

        /// <summary>
        /// Follows CameFrom links from the goal back to the start, then reverses the list so it
        /// runs from start to goal.
        /// </summary>
        private List<MyPoint> GetPathForNode(PathNode pathNode)
        {
            var result = new List<MyPoint>();
            var currentNode = pathNode;

            while (currentNode != null)
            {
                result.Add(currentNode.Position);
                currentNode = currentNode.CameFrom;
            }
            result.Reverse();
            return result;
        }
    }

    /// <summary>
    /// One inspector row of level numbers and marker values for the grid.
    /// </summary>
    [Serializable]
    public class MapRoute
    {
        public int[] Levels;
    }
}
