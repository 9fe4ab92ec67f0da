/*
 * Scrolls a sprite endlessly along one screen axis. Awake reads the renderer size and the camera's
 * visible world rectangle, then sets a direction, a tile count, an origin just past one screen
 * edge and a limit just past the opposite edge. In complete mode Start clones the object into a
 * row of tiles starting at the origin; in simple mode only the object itself moves. On each frame
 * while state is MOVE, move shifts every tile, and any tile that has crossed the limit is first
 * put back by initPosition.
 */
using UnityEngine;
using DG.Tweening;

namespace Helpers
{
    public class Parallax : MonoBehaviour
    {
        public enum ParallaxOrientation
        {
            X,
            Y
        }
        public enum ParallaxType { simple, complete }

        public ParallaxOrientation parallaxOrientation;
        public ParallaxType parallaxType;

        /// <summary>
        /// This starts at 0, the value of the never-assigned INIT, until autoplay in Start or
        /// play() sets it to MOVE; Update does nothing in any other state.
        /// </summary>
        private int state;
        public static readonly int STOP = 1;
        public static readonly int MOVE = 2;
        public static readonly int INIT;

        public float velocity = 1;
        public bool autoplay = true;
        public bool reverse;
        public bool autorestart = true;

        Tweener tweener;

        float screenWidth;
        float screenHeight;

        float width;
        float height;

        Vector2 pointA;
        Vector2 pointB;
        int quantity;

        float originPosition;
        float limitPosition;
        int direction;

        /// <summary>
        /// Start, move and initPosition share this scratch position, and move relies on
        /// initPosition leaving the repositioned value in it.
        /// </summary>
        Vector3 tmpPosition;

        GameObject[] tiles;
        Parallax parallax;

        void Awake()
        {
            Renderer renderer = gameObject.GetComponent<Renderer>();
            width = renderer.bounds.size.x;
            height = renderer.bounds.size.y;

            pointB = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
            pointA = Camera.main.ScreenToWorldPoint(new Vector2(0, 0));
            screenWidth = pointB.x - pointA.x;
            screenHeight = pointB.y - pointA.y;

            // Non-reversed tiles travel toward negative x or y (-1), and reversed tiles travel
            // toward positive (+1).
            direction = reverse ? 1 : -1;

            if (parallaxOrientation == ParallaxOrientation.X)
            {
                // This is one tile more than it takes to span the screen, so no gap shows while a
                // tile wraps. For example, a view 10 units wide with a 3-unit sprite gives
                // ceil(3.33) + 1 = 5.
                quantity = Mathf.CeilToInt(screenWidth / width) + 1;
                // The origin is half a sprite beyond the edge that tiles enter from, so a tile
                // there starts fully off screen; the limit is half a sprite beyond the edge they
                // leave by.
                originPosition = reverse ? pointA.x - (width / 2) : pointB.x + (width / 2);
                limitPosition = reverse ? pointB.x + (width / 2) : pointA.x - (width / 2);
            }
            else if (parallaxOrientation == ParallaxOrientation.Y)
            {
                quantity = Mathf.CeilToInt(screenHeight / height) + 1;
                originPosition = reverse ? pointA.y - (height / 2) : pointB.y + (height / 2);
                limitPosition = reverse ? pointB.y + (height / 2) : pointA.y - (height / 2);
            }
            else
            {

                Debug.LogError("Select orientation");
            }
        }
        void Start()
        {
            tmpPosition = gameObject.transform.position;

            if (parallaxType == ParallaxType.complete)
            {
                tiles = new GameObject[quantity];

                for (int i = 0; i < quantity; i++)
                {
                    if (parallaxOrientation == ParallaxOrientation.X)
                    {
                        tmpPosition.x = originPosition + direction * width * i;
                    }
                    else if (parallaxOrientation == ParallaxOrientation.Y)
                    {
                        tmpPosition.y = originPosition + direction * height * i;
                    }

                    // Each clone keeps this object's other axis, depth and rotation. Tile i sits i
                    // widths from the origin in the travel direction, so tile 0 is nearest the
                    // entry edge and the last tile is farthest along.
                    tiles[i] = (GameObject)Instantiate(gameObject, tmpPosition, gameObject.transform.rotation);
                    parallax = tiles[i].GetComponent<Parallax>();

                    // Removing the copied Parallax from each clone leaves only this instance to
                    // move the tiles.
                    Destroy(parallax);
                }
                gameObject.GetComponent<SpriteRenderer>().enabled = false;
            }

            if (autoplay)
            {
                state = MOVE;
            }
        }

        void Update()
        {
            if (state == MOVE)
            {
                if (parallaxType == ParallaxType.complete)
                {
                    for (int i = 0; i < tiles.Length; i++)
                    {
                        move(tiles[i], i);
                    }
                }
                else if (parallaxType == ParallaxType.simple)
                {
                    move(gameObject);
                }
            }
        }

        void move(GameObject tile, int i = 0)
        {
            tmpPosition = tile.transform.position;

            if (parallaxOrientation == ParallaxOrientation.X)
            {

                if ((!reverse && tmpPosition.x <= limitPosition) || (reverse && tmpPosition.x >= limitPosition))
                {
                    // The tile is repositioned before this frame's step, and initPosition leaves
                    // the new position in tmpPosition, so the step below is added to the wrapped
                    // position and not the old one.
                    initPosition(tile, i);
                }
                tmpPosition.x += velocity * Time.deltaTime * direction;
            }
            else if (parallaxOrientation == ParallaxOrientation.Y)
            {
                if ((!reverse && tmpPosition.y < limitPosition) || (reverse && tmpPosition.y > limitPosition))
                {
                    initPosition(tile, i);
                }
                tmpPosition.y += velocity * Time.deltaTime * direction;
            }

            tile.transform.position = tmpPosition;
        }

        void initPosition(GameObject tile, int i = 0)
        {
            tmpPosition = tile.transform.position;

            if (parallaxOrientation == ParallaxOrientation.X)
            {
                if (parallaxType == ParallaxType.complete)
                {
                    // This places the tile one width behind tile i+1, and the last tile goes
                    // behind tile 0. Every tile moves at the same speed, and tile i+1 starts one
                    // width farther along, so it wraps just before tile i and the row stays
                    // contiguous.
                    tmpPosition.x = (tiles[(((i + 1) < tiles.Length) ? (i + 1) : 0)].transform.position.x) + (direction * -1 * width);
                }
                else if (parallaxType == ParallaxType.simple)
                {
                    tmpPosition.x = originPosition;
                }
            }
            else if (parallaxOrientation == ParallaxOrientation.Y)
            {
                if (parallaxType == ParallaxType.complete)
                {
                    tmpPosition.y = (tiles[(((i + 1) < tiles.Length) ? (i + 1) : 0)].transform.position.y) + (direction * -1 * height);
                }
                else if (parallaxType == ParallaxType.simple)
                {
                    tmpPosition.y = originPosition;
                }
            }

            tile.transform.position = tmpPosition;
            // With autorestart off, the first wrap of any tile sets STOP, which halts all tiles
            // from the next Update; the steps for the current frame still run.
            if (!autorestart)
            {
                state = STOP;
            }
        }

        /// <summary>
        /// In simple mode this snaps the object back to the origin. Like any wrap, it also sets
        /// STOP when autorestart is off.
        /// </summary>
        public void setInitPosition()
        {
            initPosition(gameObject);
        }

        public void setVelocity(float velocity)
        {
            this.velocity = velocity;
        }

        public void stop()
        {
            state = STOP;
        }

        public void play()
        {
            state = MOVE;
        }

        public int getState()
        {
            return state;
        }
    }
}
