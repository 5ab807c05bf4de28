using UnityEngine;
using System.Collections.Generic;

namespace JaltaRen.Utils
{
    /// <summary>
    /// Draws a rope between two transforms.
    /// Usage: place this script on a gameobject and 
    /// assign the StartPoint and EndPoint transforms.
    /// Script handles the rest.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class RopeDrawer : MonoBehaviour
    {
        [SerializeField] public Transform StartAnchor;
        [SerializeField] public Transform EndAnchor;
        [Range(2, 20)] [SerializeField] public int RopeJoints;
        [Range(0.01f, 10f)] [SerializeField] public float Thickness;
        [SerializeField] public Material Material;
        [Range(0, 1)] [SerializeField] public float Gravity;
        [Range(0, 10)] [SerializeField] public float Slack;
        [Range(0, 1)] [SerializeField] public float Stiffness;
        [Range(0, 1)] [SerializeField] public float Damping;
        [Range(16, 50)] [SerializeField] public int CircleFidelity = 10;
        [SerializeField] public bool SelfManaged = true;

        private Vector2[] LinePoints
        { get; set; }

        private Vector3[] LineVerts
        { get; set; }

        private Mesh Mesh
        { get; set; }

        private Dictionary<int, Vector2> CurrentPositions
        { get; set; }

        private Dictionary<int, Vector2> PreviousPositions
        { get; set; }

        private Dictionary<int, Transform> Pins
        { get; set; }

        [System.NonSerialized] private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Returning here leaves LinePoints, Pins and Mesh unbuilt, so both update paths skip
            // the rope.
            if(StartAnchor == null || EndAnchor == null) 
            {
                Debug.Log("Rope needs to be Anchored by a Start Transform and End Transform to be created!");
                return;
            }

            CreateLine();
        }

        // Update is called once per frame
        void Update()
        {
            if (SelfManaged && LinePoints != null) 
            {
                UpdatePhysics();
                UpdateLineVerts();
            }
        }

        /// <summary>
        /// This steps the rope on demand, for when SelfManaged is off and Update does nothing.
        /// </summary>
        public void UpdateRope() 
        {
            if (LinePoints == null) return;
            UpdatePhysics();
            UpdateLineVerts();
        }

        /*
        * 'Connects' two points using Verlet physics
        * and renders them using a mesh.
        */
        private void CreateLine()
        {
            /// POINTS
            LinePoints = new Vector2[RopeJoints];

            /// Instantiate Lists for Physics Integration
            CurrentPositions = new Dictionary<int, Vector2>();
            PreviousPositions = new Dictionary<int, Vector2>();

            /// Initialisation of the array of points.
            for (var i = 0; i < LinePoints.Length; i++)
            {
                // i / (n - 1) runs from 0 to 1, so the first and last joints start on the anchors.
                // This needs at least 2 joints, or the division is 0 / 0.
                LinePoints[i] = Vector2.Lerp(
                    Transform.InverseTransformPoint(StartAnchor.position), 
                    Transform.InverseTransformPoint(EndAnchor.position), 
                    (float)i / (LinePoints.Length - 1)
                );
                CurrentPositions[i] = LinePoints[i];
                // Equal current and previous positions give every joint zero starting velocity.
                PreviousPositions[i] = CurrentPositions[i];
            }

            /// Initialisation of the Dictionary of Pins
            Pins = new Dictionary<int, Transform>();
            // Only the two end joints are pinned. Pins is keyed by joint index.
            Pins[0] = StartAnchor;
            Pins[LinePoints.Length - 1] = EndAnchor;

            /// VERTICES
            var vertexCount = ((LinePoints.Length - 1) * 4) + (LinePoints.Length * (CircleFidelity + 1));
            LineVerts = new Vector3[vertexCount];

            /// RENDERING
            Mesh = CreateLineMesh(LinePoints.Length);
            GetComponent<MeshFilter>().sharedMesh = Mesh;
            GetComponent<MeshRenderer>().material = Material;

            //Euler Integration of Vertices in the connecting line.
            UpdatePhysics();
            UpdateLineVerts();
        }

        /* 
        * 'CreateLineMesh' Creates a procedural mesh which stretches
        * from point to point along the line.
        */
        private Mesh CreateLineMesh(int linePointCount)
        {
            //Instantiate reference to empty mesh
            var mesh = new Mesh();

            //Constructs the Vertices, and Triangles respectively
            var vertOffset = 0;
            var trisOffset = 0;
            var quadIndexCount = (6 * (LineVerts.Length - 1));
            // Each joint disc is a fan of CircleFidelity triangles with 3 indices each.
            var circleIndexCount = (3 * CircleFidelity * linePointCount);

            //Instantiate a set of triangle indices for Mesh
            var tris = new int[quadIndexCount + circleIndexCount];

            //Constructs a quad segment of the mesh which stretches down the mesh 
            //until the second-last point.
            for (int i = 0; i < linePointCount - 1; i++)
            {
                // These quad positions are placeholders. UpdateLineVerts overwrites them before
                // the mesh is shown.
                LineVerts[vertOffset] = new Vector3(-1, i, 0);
                LineVerts[vertOffset + 1] = new Vector3(1, i, 0);
                LineVerts[vertOffset + 2] = new Vector3(-1, i + 1, 0);
                LineVerts[vertOffset + 3] = new Vector3(1, i + 1, 0);

                tris[trisOffset + 0] = vertOffset + 0; // Bottom Left Triangle
                tris[trisOffset + 1] = vertOffset + 1;
                tris[trisOffset + 2] = vertOffset + 2;

                tris[trisOffset + 3] = vertOffset + 2; // Top Right Triangle
                tris[trisOffset + 4] = vertOffset + 3;
                tris[trisOffset + 5] = vertOffset + 1;

                //Increment the Vertex and Triangles index offsets
                vertOffset += 4;
                trisOffset += 6;
            }

            //Constructs a circle at each point
            for (int i = 0; i < linePointCount; i++)
            {
                //Initialize offset into vertices array
                var currVertIndex = vertOffset;
                LineVerts[currVertIndex] = LinePoints[i];
                currVertIndex++;

                //Cache sin and cosine value as a vertex offset from the point
                for (var vIndex = 0; vIndex < CircleFidelity; vIndex++)
                {
                    Vector2 vertPos = new Vector2();
                    // vIndex / CircleFidelity runs from 0 up to just under 1, so the rim never
                    // repeats its first vertex. With 16 the step is 22.5 degrees.
                    var vertTheta = ((float)vIndex / CircleFidelity) * 360 * Mathf.Deg2Rad;
                    vertPos.x = Mathf.Sin(vertTheta);
                    vertPos.y = Mathf.Cos(vertTheta);

                    LineVerts[currVertIndex] = LinePoints[i] + (vertPos * Thickness);
                    currVertIndex++;
                }

                for (var domeIndex = 0; domeIndex < CircleFidelity; domeIndex++)
                {
                    tris[trisOffset + 0] = vertOffset;
                    tris[trisOffset + 1] = vertOffset + domeIndex + 1;

                    // The last fan triangle wraps back to the first rim vertex to close the disc.
                    if (domeIndex == (CircleFidelity - 1))
                    {
                        tris[trisOffset + 2] = vertOffset + 1;
                    }
                    else
                    {
                        tris[trisOffset + 2] = vertOffset + domeIndex + 2;
                    }
                    trisOffset += 3;
                }

                //Increment Vertex Offset by the Circle Verts and Origin Vert
                vertOffset += CircleFidelity + 1;
            }

            mesh.vertices = LineVerts;
            mesh.triangles = tris;

            // Only the index order is optimized: UpdateLineVerts rewrites the vertices in build order.
            mesh.OptimizeIndexBuffers();
            mesh.RecalculateBounds();

            return mesh;
        }

        /*
        * Updates the verts by their current positions as this
        * script only reconstructs the mesh vertex positions to reduce
        * computing overhead, as opposed to constructing the mesh every frame.
        */
        private void UpdateLineVerts()
        {
            var vertOffset = 0;
            //Construct with offset per line point
            for (int i = 0; i < LinePoints.Length - 1; i++)
            {
                var p0 = LinePoints[i];
                var p1 = LinePoints[i + 1] - p0;

                // The two perpendiculars (-y, x) and (y, -x) push the quad edges Thickness to each
                // side, so the band is 2*Thickness wide. If two joints coincide, the direction is
                // zero, normalized gives zero, and the quad collapses to a line.
                LineVerts[vertOffset] = p0 + new Vector2(-p1.y, p1.x).normalized * Thickness;
                LineVerts[vertOffset + 1] = p0 + new Vector2(p1.y, -p1.x).normalized * Thickness;

                LineVerts[vertOffset + 2] = LinePoints[i + 1] + new Vector2(-p1.y, p1.x).normalized * Thickness;
                LineVerts[vertOffset + 3] = LinePoints[i + 1] + new Vector2(p1.y, -p1.x).normalized * Thickness;

                //Increment the vertex offset by the size of the quad.
                vertOffset += 4;
            }

            //Doesn't update the Triangles of the mesh, as the circle size
            //will not change at any point.
            for (int i = 0; i < LinePoints.Length; i++)
            {
                //Without indexing into Triangles, vertIndex has to be manually incremented
                LineVerts[vertOffset] = LinePoints[i];
                vertOffset++;

                for (int vIndex = 0; vIndex < CircleFidelity; vIndex++)
                {
                    Vector2 vertPos = new Vector2();
                    var vertTheta = ((float)vIndex / CircleFidelity) * 360 * Mathf.Deg2Rad;
                    vertPos.x = Mathf.Sin(vertTheta);
                    vertPos.y = Mathf.Cos(vertTheta);

                    LineVerts[vertOffset] = LinePoints[i] + (vertPos * Thickness);
                    vertOffset++;
                }
            }

            //Set mesh vertices to new values
            Mesh.vertices = LineVerts;
            // Bounds are assigned after the vertices, so this tight box is the one the renderer
            // culls with.
            Mesh.bounds = CalculateMeshBounds();

        }

        /*
        * Manually calculates bounds of mesh to improve FPS and Performance
        * since rope can be large and leave camera frame.
        */
        private Bounds CalculateMeshBounds()
        {
            /// Evaluate Extents of the rope
            var pointMinX = float.PositiveInfinity;
            var pointMinY = float.PositiveInfinity;
            var pointMaxX = float.NegativeInfinity;
            var pointMaxY = float.NegativeInfinity;

            for (var i = 0; i < LinePoints.Length; i++)
            {
                if (LinePoints[i].x < pointMinX)
                    pointMinX = LinePoints[i].x;

                if (LinePoints[i].y < pointMinY)
                    pointMinY = LinePoints[i].y;

                if (LinePoints[i].x > pointMaxX)
                    pointMaxX = LinePoints[i].x;

                if (LinePoints[i].y > pointMaxY)
                    pointMaxY = LinePoints[i].y;
            }

            /// Create Offsets for Thickness
            var offsettedMinX = pointMinX - Thickness;
            var offsettedMinY = pointMinY - Thickness;
            // The width is (max - min) + 2*Thickness. For x from 2 to 5 with Thickness 0.5, min
            // becomes 1.5, the width 4 and the centre 3.5.
            var offsettedWidth = (pointMaxX - offsettedMinX) + (Thickness);
            var offsettedHeight = (pointMaxY - offsettedMinY) + (Thickness);

            /// Convert to a bounds object
            var bounds = new Bounds(
                new Vector3(offsettedMinX + (offsettedWidth * 0.5f), (offsettedMinY + offsettedHeight * 0.5f), 1.0f),
                new Vector3(offsettedWidth, offsettedHeight, 0.01f)
            );

            return bounds;
        }


        //Rope Physics - Verlet Integration.
        private void UpdatePhysics()
        {
            /// Apply Gravity to all line points.
            for (int i = 0; i < LinePoints.Length; i++)
            {
                if (!Pins.ContainsKey(i))
                {
                    // Gravity moves each joint a fixed amount per call, not scaled by time, so sag
                    // speed follows how often the rope is stepped.
                    CurrentPositions[i] -= Gravity * Vector2.up;
                }
            }

            /// Calculate Stiffness & Damping
            for (int i = 0; i < LinePoints.Length - 1; i++)
            {
                // p1 and p2 are read before pinned joints are snapped, so the distance uses
                // positions from before this snap.
                Vector2 p1 = CurrentPositions[i];
                Vector2 p2 = CurrentPositions[i + 1];

                /// Checks if the point is Anchored to an object
                /// then sets the position and continues accordingly
                bool p1_isAnchored = false;
                bool p2_isAnchored = false;

                if (Pins.ContainsKey(i))
                {
                    // Anchors are re-read every step in local space, so moving them drags the rope
                    // ends.
                    CurrentPositions[i] = Transform.InverseTransformPoint(Pins[i].transform.position);
                    p1_isAnchored = true;
                }

                if (Pins.ContainsKey(i + 1))
                {
                    CurrentPositions[i + 1] = Transform.InverseTransformPoint(Pins[i + 1].transform.position);
                    p2_isAnchored = true;
                }

                // Skips the segment if both points are pinned
                // and there is no need to move them
                if (p1_isAnchored && p2_isAnchored) 
                {
                    continue;
                }

                /// Calculate Stiffness and Damping
                var dist = Vector2.Distance(p1, p2);
                var coefficient = 0.5f * Stiffness;
                var difference = (Slack - dist) / dist;
                var delta = p1 - p2;

                /// If the points are closer than the slack length, or on top of each other, we continue
                if (difference > 0 || dist == 0) 
                    continue;

                /// If p1 is not anchored, then update its velocity
                if (!p1_isAnchored) 
                {
                    Vector2 force1 = new Vector2(delta.x * coefficient * difference, delta.y * coefficient * difference);
                    CurrentPositions[i] += force1;
                }
                
                ///If p2 is not anchored, then update its velocity
                if (!p2_isAnchored)
                {
                    Vector2 force2 = new Vector2(delta.x * coefficient * difference, delta.y * coefficient * difference);
                    CurrentPositions[i + 1] -= force2;
                }
            }

            /// Euler Integration to calculate motion of points.
            for (int i = 0; i < LinePoints.Length; i++)
            {
                if (Pins.ContainsKey(i))
                {
                    CurrentPositions[i] = Transform.InverseTransformPoint(Pins[i].transform.position);
                }
                else
                {
                    var euler = CurrentPositions[i] - PreviousPositions[i];
                    // Damping 0 keeps all carried motion, and 1 removes it so the joints only
                    // follow gravity and constraints.
                    euler *= 1 - Damping;
                    CurrentPositions[i] += euler;
                }

                // This must run before LinePoints is overwritten, so the previous position is last
                // step's result.
                PreviousPositions[i] = LinePoints[i];
                LinePoints[i] = CurrentPositions[i];
            }
        }
    }
}
