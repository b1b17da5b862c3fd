/*
 * Each frame, in edit mode too, keeps this shadow under its card. It copies the card's x and y but
 * keeps its own z, and sets its x scale to the cosine of the card's Y rotation, so the shadow
 * narrows to nothing at 90 degrees.
 */
using UnityEngine;

namespace RalraNix
{
    [ExecuteInEditMode]
    public class CardShadow : MonoBehaviour
    {
        [SerializeField]
        private Transform _Card;

        private void Update()
        {
            if (_Card == null) return;

            var scale = transform.localScale;
            var rotationY = _Card.rotation.eulerAngles.y;

            // Angles above 90 are mirrored: 150 becomes 30, giving a scale of about 0.87.
            if (rotationY > 90) rotationY = 180 - rotationY;

            scale.x = Mathf.Cos(rotationY * Mathf.Deg2Rad);

            transform.localScale = scale;
            var position = _Card.position;
            position.z = transform.position.z;
            transform.position = position;
        }
    }
}
