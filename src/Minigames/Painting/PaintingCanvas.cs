using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

namespace Minigames.Painting
{
    /// <summary>
    /// Strokes are drawn onto a ring of paintActionBufferSize canvases. When the ring wraps onto
    /// the oldest queued stroke, that stroke's line becomes the permanent line, and the old
    /// permanent line object is reused for the new stroke.
    /// </summary>
    public class PaintingCanvas : MonoBehaviour
    {
        // HOW MANY PAINT ACTIONS WILL BE BUFFERED, BASICALLY THE NUMBER OF SEPARATE CANVASES TO BE USED - THIS 
        //   IS ALSO THE AMOUNT OF UNDO ACTIONS THAT WILL BE POSSIBLE BEFORE THE PERMANENT LAYER TAKES OVER
        public int paintActionBufferSize;

        // CAMERAS
        // AN ORTHOGRAPHIC CAMERA THAT DRAWS ALL PAINT ACTION CANVASSES. CAMERA MUST BE ORTHOGRAPHIC
        public Camera paintingCamera;
        // DEPTH OF THE UPPERMOST PAINT ACTION LAYER. EACH LAYER BELOW IS GETTING AN OFFSET
        public float paintingCameraStartDepth;
        // AN ADDITIONAL, NON-ORTHOGRAPHIC CAMERA WHICH SHOULD BE LOCATED AT THE SAME POSITION AS THE ORTHOGRAPHIC ONE
        public Camera permanentCamera;

        // THE ACTION LAYER IS INDICATING THE BASIC CANVAS ELEMENT
        public Transform actionLayerNode;
        // THE PERMANENT LAYER WILL TAKE A PAINT ACTION WHICH IS NO LONGER REVERSIBLE
        public Transform permanentLayerNode;

        // THE FINAL AND PERMANENT LAYER RENDERED TO A TEXTURE
        public RawImage permanentImage;

        // DEFINE SOME INITIAL VALUES FOR BRUSH HANDLING
        [Header("Brush Values")]
        public Material defaultLineMaterial;
        public float currentWidth = 16;
        public float minMoveDistance;       // minimum draw distance - VectorLine is using Vector3.sqrMagnitude for performance reasons

        // SELECTED COLOR FOR THE BRUSH
        public Color currentColor;

        // THIS COLLECTION IS LISTING ALL ADDITIONAL PAINT ACTION CANVASSES
        List<VectorLine> _paintActions;
        // THIS LINKED LIST WILL BE THE PAINT ACTION QUEUE. SO, IF WE ADD A NEW ACTION NODE, WE'LL EXTEND THIS QUEUE
        // AND ALL FOLLOWING REDO ACTIONS WILL BE REMOVED. THIS MEANS THAT THE QUEUE WILL BE CLEARED COMPLETELY
        LinkedList<VectorLine> _paintQueue;
        Stack<VectorLine> _paintRedos;

        int _currentActionId;

        // LAST RECORDED MOUSE POSITION
        Vector3 _prevMousePos;

        // A RENDER TEXTURE - THIS FINALIZES ALL THE PAINT ACTIONS INTO A PERMANENT LAYER
        RenderTexture _permanentLayerRT;

        VectorLine _permanentLine;

        void Start()
        {
            // THIS WILL CREATE ALL CANVASSES, ASSIGN CAMERAS AND OFFSETS
            // THE UPPERMOST CANVAS IS ON paintingCameraStartDepth LEVEL, EVERY OTHER CANVAS IS OFFSET BY ACTION COUNT
            SetupPaintActionBuffer(paintActionBufferSize);
            // The permanent layer always uses canvas index paintActionBufferSize, one past the
            // last action canvas. The argument passed here is not read inside.
            SetupPermanentLayer(paintActionBufferSize + 1);

            // CREATE A RENDER TEXTURE AND ASSIGN IT TO THE FINAL CAMERA
            // THIS ONE WILL SPIT OUT A NON-ORTHOGRAPHIC PERSPECTIVE, WHICH MIGHT BE IMPORTANT WHEN
            //  IT COMES TO SAMPLING POINTS WHICH ARE NOT ON THE SAME Z AXIS
            _permanentLayerRT = new RenderTexture(Screen.width, Screen.height, 24);
            permanentCamera.targetTexture = _permanentLayerRT;
            permanentImage.texture = _permanentLayerRT;
            permanentImage.enabled = true;

            // Starting at -1 makes the first QueueAction land on index 0.
            _currentActionId = -1;
        }

        void Update()
        {
            bool paintAction = false;
            VectorLine l = null;
            Vector3 _mousePos = Input.mousePosition;

            // LEFT MOUSE BUTTON OR SCREEN POINTER OR TOUCH GETS PRESSED - ONE OF THINGS HAPPENING
            // WE START PAINTING OR WE'LL DELETE A POINT
            if (SharedUtils.PointOnScreen(_mousePos))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // QueueAction must run before the line is fetched, because it may swap which
                    // line sits at the new index.
                    QueueAction();

                    l = GetPaintActionLine(_currentActionId);
                    // The fetched line may be recycled and still hold an earlier stroke's points,
                    // so it is cleared first.
                    l.points2.Clear();
                
                    l.SetWidth(currentWidth);

                    // MOUSE PRESSED
                    _prevMousePos = _mousePos;
                    l.points2.Add(_mousePos);

                    l.color = currentColor;
                    paintAction = true;
                }
                else if (Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
                {
                    // CHECK DISTANCE
                    if ((_mousePos - _prevMousePos).sqrMagnitude >= minMoveDistance * minMoveDistance)
                    {
                        // PAINTING ALREADY ON GOING
                        l = GetPaintActionLine(_currentActionId);
                        l.points2.Add(_mousePos);           // add another line point

                        l.color = currentColor;
                        _prevMousePos = _mousePos;
                        paintAction = true;
                    }
                }
            }

            if (paintAction && l != null) 
            {
                l.Draw();
            }

            // Undo and redo are read only while the button is up, so a stroke in progress cannot
            // be popped.
            if (Input.GetMouseButton(0) == false)
            {
                // Undo
                if (Input.GetKeyDown(KeyCode.Z))
                {
                    Undo();
                }
                // Redo
                else if (Input.GetKeyDown(KeyCode.X))
                {
                    Redo();
                }
            }
        }

        /// <summary>
        /// CLEANS THE OUTGOING QUEUE, ADDS A NEW ACTION LINE TO THE QUEUE
        /// IF THE BUFFER IS FULL IT WILL FLUSH THE OLDEST LINE AND PUSH IT TO THE PERMANENT LAYER
        /// </summary>
        void QueueAction()
        {
            // The index wraps around the ring; with size 3 it runs 0, 1, 2, 0. The size must be
            // above zero.
            _currentActionId = (_currentActionId + 1) % (paintActionBufferSize);

            VectorLine l = GetPaintActionLine(_currentActionId);

            // The ring index has come back to the oldest queued stroke, which means every canvas
            // is in use.
            if (_paintQueue.Count > 0 && l == _paintQueue.First.Value)
            {
                // HANDLE PERMANENT LINE BEHAVIOUR -- REMOVE THIS LINE FROM THE QUEUE AND EXTEND THE PERMANENT LAYER 
                // BY TAKING OUT THE HEAD OF THE QUEUE (SAVE THIS FIRST LINE) AND USE THE OLD CANVAS FOR THE PERMANENT LAYER
                _paintQueue.RemoveFirst();

                VectorLine _newLayer = _permanentLine;
                _permanentLine = l;
                l = _newLayer;

                // NOW ASSIGN THE OLD PERMANENT LAYER TO THE CURRENT ACTION ID, AT THIS POSITION THE PERM LAYER
                // WILL BE PLACED BACK INTO THE QUEUE
                _paintActions[_currentActionId] = l;
                // The permanent line is moved back onto the reserved canvas index past the ring.
                _permanentLine.canvasID = paintActionBufferSize;
            }

            l.active = true;
            _paintQueue.AddLast(l);
            // Any new stroke throws away the redo history.
            _paintRedos.Clear();

            UpdateActionPositions();
        }

        void UpdateActionPositions()
        {
            // UPDATE THE CANVAS ID ACCORDING TO ITS POSITION IN THE LIST
            // THIS WILL AVOID ALL CANVASES BEGIN STACKED ON THE SAME SPOT AND CAUSING Z-FLICKERING
            int i = 0;
            foreach (VectorLine _action in _paintQueue)
            {
                // Canvas ids follow queue order, with the oldest stroke at 0. This sets each
                // stroke's plane depth.
                _action.canvasID = i;
                ++i;
            }
        }

        /// <summary>
        /// THE LAST PAINT ACTION WILL BE REMOVED FROM THE QUEUE, BUT STORED IN A SEPARATE STACK.
        /// IT CAN BE RESTORED WITH A REDO ACTION.
        /// </summary>
        void Undo()
        {
            // SHOULD THE PERMANENT LINE BE ALREADY TAKEN OVER, WE NEED TO SKIP THIS STEP. PERMANENT LINE CANNOT 
            // BE BROUGHT BACK VIA THE UNDO ACTION

            if (_paintQueue.Count <= 0) return;

            VectorLine l = _paintQueue.Last.Value;
            _paintQueue.RemoveLast();

            _paintRedos.Push(l);
            l.active = false;

            // In C#, % keeps the sign, so -1 % n is -1; the check below wraps it to n - 1.
            _currentActionId = (_currentActionId - 1) % (paintActionBufferSize);

            if (_currentActionId < 0)
            {
                _currentActionId += paintActionBufferSize;
            }

            // WHEN AN UNDO IS RECORDED, NO UPDATE TO THE CANVASIDs IS NECESSARY
            //  SINCE IT CHANGES NOTHING TO THE CANVAS ORDER
        }

        /// <summary>
        /// THIS WILL JUST ADD THE LAST UNDO ACTION TO THE ACTION QUEUE AGAIN. THIS QUEUE SHOULD NOT EXCEED
        ///   THE SPECIFIED CANVAS BUFFER SIZE, ONCE QUEUED ACTIONS WILL OVERLAP THE BUFFER IT WILL FLUSH
        ///  THE FIRST CANVAS
        /// </summary>
        void Redo()
        {
            if (_paintRedos.Count <= 0) return;

            // Redo leaves canvas ids as they were before the undo.
            _currentActionId = (_currentActionId + 1) % (paintActionBufferSize);

            VectorLine l = _paintRedos.Pop();
            l.active = true;

            _paintQueue.AddLast(l);
        }

        /// <summary>
        /// CREATES A NEW VECTOR CANVAS FOR EACH AMOUNT OF DESIRED PAINT ACTIONS
        /// THIS WILL BASICALLY ALLOW UNDO THE ACTIONS IN ORDER TO THE SPECIFIED AMOUNT
        /// </summary>
        /// <param name="inActionCount"></param>
        void SetupPaintActionBuffer(int inActionCount)
        {
            _paintActions = new List<VectorLine>(inActionCount);
            _paintQueue = new LinkedList<VectorLine>();
            _paintRedos = new Stack<VectorLine>();

            // SPACING OF THE CANVAS LAYERS
            float _spacing = paintingCameraStartDepth / inActionCount;

            for (int i = 0; i < inActionCount; ++i)
            {
                VectorLine l = new VectorLine("Line", new List<Vector2>(), defaultLineMaterial, currentWidth, LineType.Continuous, Joins.Weld);
                // CHANGE THE CANVAS ID, THIS WILL CREATE A NEW CANVAS FROM AN EXISTING (STARTING) ONE
                l.canvasID = i;

                // ASSIGN THE ACTIVE CANVAS A CAMERA, DO THIS BEFORE OTHER CALLS
                VectorLine.SetCanvasCamera(paintingCamera, i);
                VectorLine.canvases[i].planeDistance = paintingCameraStartDepth - (_spacing * i);
                VectorLine.canvases[i].transform.SetParent(actionLayerNode);

                l.active = false;

                _paintActions.Add(l);
            }
        }

        void SetupPermanentLayer(int inPermanentLayerId)
        {
            int _permLayerId = paintActionBufferSize;

            _permanentLine = new VectorLine("Line", new List<Vector2>(), defaultLineMaterial, currentWidth, LineType.Continuous, Joins.Weld);
            _permanentLine.canvasID = _permLayerId;
            _permanentLine.active = false;

            VectorLine.SetCanvasCamera(permanentCamera, _permLayerId);

            Canvas c = VectorLine.canvases[_permLayerId];
            c.transform.SetParent(permanentLayerNode);
            c.renderMode = RenderMode.WorldSpace;

            // ERROR POTENTIAL - YOU CANNOT JUST SET THE PLANE DISTANCE, RATHER CHANGE THE CONTAINER'S LOCAL POSITION
            RectTransform _transform = c.GetComponent<RectTransform>();
            if (_transform != null)
            {
                // The permanent layer sits one spacing beyond the start depth; for example, 10 + 2
                // = 12.
                float _spacing = paintingCameraStartDepth / paintActionBufferSize;
                Vector3 _localPos = _transform.localPosition;
                _localPos.z = paintingCameraStartDepth + _spacing;
                _transform.localPosition = _localPos;
            }
        }

        void RandomLineSegment(VectorLine inLine)
        {
            // RANDOM LINE SEGMENT, USED FOR TESTING
            inLine.points2.Add(new Vector2(Random.Range(0f, 1024f), Random.Range(0f, 768f)));
            inLine.points2.Add(new Vector2(Random.Range(0f, 1024f), Random.Range(0f, 768f)));
            inLine.SetWidth(Random.Range(4f, 50f));
            inLine.Draw();
        }

        VectorLine GetPaintActionLine(int inActionId)
        {
            return _paintActions[inActionId];
        }
    }
}
