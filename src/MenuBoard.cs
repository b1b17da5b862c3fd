/*
 * Places the menu card at the board's shuffle position and moves this object down to y = -2 × the
 * camera's orthographic size; for example, size 5 puts it at y = -10. This runs both in the editor
 * and at Start, and does nothing until both references are assigned.
 */
using m039.Common;
using UnityEngine;

namespace RalraNix
{

    [ExecuteInEditMode]
    public class MenuBoard : MonoBehaviour
    {
        [SerializeField] BoardEntity _Board;
        [SerializeField] CardEntity _Card;

        void OnValidate()
        {
            Setup();
        }

        void Start()
        {
            Setup();
        }

        void Setup()
        {
            if (_Board == null || _Card == null)
            {
                return;
            }

            _Card.transform.position = _Board.ShufflePosition;
            transform.position = transform.position.WithY(-Camera.main.orthographicSize * 2f);
        }
    }

}
