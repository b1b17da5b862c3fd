/*
 * Lays out a 4 by 4 grid of card slots centred on this object's transform. It spawns cards at a
 * fixed spot inside the grid and converts flat slot indices into column and row. CalcCardPosition
 * works out each slot centre from the card size and the two spacings. The selection gizmo uses the
 * same maths to outline every slot in the editor.
 */
using UnityEngine;

namespace RalraNix
{
    [ExecuteInEditMode]
    public class BoardEntity : MonoBehaviour
    {
        private const int Columns = 4, Rows = 4;
        private const float CardReferenceSize = 1.2f;

        [SerializeField]
        private float _CardSize = CardReferenceSize;
        [SerializeField]
        private float _HorizontalSpacing, _VerticalSpacing;
        [SerializeField]
        private CardEntity _CardPrefab;
        [SerializeField]
        private Transform _CardsParent;

        /// <summary>
        /// Spawn point for new cards is column 1, row 2 (Rows / 2 is integer division), so new
        /// cards appear on a slot inside the grid rather than outside it.
        /// </summary>
        public Vector3 ShufflePosition => CalcCardPosition(1, Rows / 2);

        public CardEntity CreateCard(CardData data)
        {
            var entity = CardEntity.Create(_CardPrefab, data);
            entity.transform.position = ShufflePosition;
            entity.transform.parent = _CardsParent;

            return entity;
        }

        /// <summary>
        /// Row-major order: index 6 gives (2, 1) and index 15 gives (3, 3).
        /// </summary>
        public (int x, int y) GetCardCoordinates(int index) => (index % Columns, index / Columns);

        public Vector3 CalcCardPosition(int column, int row)
        {
            var position = transform.position;
            var width = Columns * _CardSize + Mathf.Max(Columns - 1, 0) * _HorizontalSpacing;
            var height = Rows * _CardSize + Mathf.Max(Rows - 1, 0) * _VerticalSpacing;
            // Centre of the top-left slot. From the transform it moves half the grid width left
            // and half the height up, then back by half a card. With size 1.2 and no spacing the
            // grid is 4.8 wide, so the x offset is -2.4 + 0.6 = -1.8 and the y offset is +1.8.
            var transformCenter = position - ((new Vector3(width, -height, 0) / 2.0f) - (new Vector3(_CardSize, -_CardSize, 0) / 2.0f));
            var stepX = (_HorizontalSpacing + _CardSize);
            // Negative, so higher row numbers sit lower in world Y.
            var stepY = -(_VerticalSpacing + _CardSize);

            return transformCenter + new Vector3(stepX * column, stepY * row, 0);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            for (var i = 0; i < Columns * Rows; i++)
            {
                var (x, y) = GetCardCoordinates(i);
                // Outlines use the fixed reference size, not _CardSize, so they show the nominal
                // card size at the current slot positions.
                Gizmos.DrawWireCube(CalcCardPosition(x, y), new Vector3(CardReferenceSize, CardReferenceSize));
            }
        }
    }
}
