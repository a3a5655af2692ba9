/*
 * Lets the player erase a painted mask on this mesh. Pointer drags, and the Knife position each
 * frame while State is on, become rays from the CameraUI camera; where a ray hits this object, the
 * brush is stamped into the material's _Mask texture at the hit's UV. Each hit also credits
 * tracking points near the hit point. Once the average credit reaches 0.7, IsComplete is set and
 * OnComplete fires once. Start clears the mask to white, and ApplyErasedMask swaps in a finished
 * mask.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions
{
    using Camera = UnityEngine.Camera;
    public class ApplePaintEraser : MonoBehaviour 
    {
        public static ApplePaintEraser Instance;

        public UnityEvent OnComplete;
        public bool State;
        public bool IsComplete;
        public Texture2D BrushTexture;
        public Texture2D MaskTexture;
        public Texture2D MaskTextureErased;
        public Camera RaycastCamera;
        public Transform Knife;
        public Transform AppleInventoryItem;
        public List<Transform> DrawingPoints;
        public List<float> DistancePerPoint;
        public float FillThreshold;

        MeshCollider m_collider;
        Transform m_transform;
        MeshRenderer m_renderer;
        Material m_material;
        Transform m_cameraTransform;

        const string MASK_TEX_NAME_ID = "_Mask";

        int m_maskTexWidth;
        int m_maskTexHeight;
        int m_brushTexWidth;
        int m_brushTexHeight;
        int m_brushTexHalfWidth;
        int m_brushTexHalfHeight;

        void Awake()
        {
            Instance = this;

            // The camera named CameraUI replaces any RaycastCamera set beforehand, and mask and
            // brush sizes are cached once here.
            RaycastCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
            m_transform = GetComponent<Transform>();
            m_collider = m_transform.GetComponent<MeshCollider>();
            m_renderer = m_transform.GetComponent<MeshRenderer>();
            m_material = m_renderer.material;
            m_cameraTransform = RaycastCamera.transform;
            MaskTexture = (Texture2D)m_material.GetTexture(MASK_TEX_NAME_ID);
            m_maskTexWidth = MaskTexture.width;
            m_maskTexHeight = MaskTexture.height;

            m_brushTexWidth = BrushTexture.width;
            m_brushTexHeight = BrushTexture.height;
            m_brushTexHalfWidth = m_brushTexWidth / 2;
            m_brushTexHalfHeight = m_brushTexHeight / 2;

            // The point count overwrites any set value and is the divisor in GetFillPercentage, so
            // DistancePerPoint needs at least this many entries.
            FillThreshold = DrawingPoints.Count;
        }

        void Start()
        {
            ClearMask();
        }

        public void OnBeginDrag(BaseEventData eventData)
        {
            HandleDrag(eventData);
        }

        public void OnDrag(BaseEventData eventData)
        {
            HandleDrag(eventData);
        }

        public void OnEndDrag(BaseEventData eventData)
        {
            HandleDrag(eventData);
        }

        void Update()
        {
            // Knife-driven erasing uses a fixed delta of 1, which credits 0.1 per frame to a
            // nearby point.
            if (State)
                PaintRaycastEraser(Knife.position, 1);
        }

        public void SetState(bool state)
        {
            State = state;
        }

        void HandleDrag(BaseEventData eventData)
        {
            if (!State)
                return;

            // The cast requires a PointerEventData and throws for any other BaseEventData.
            var pointerEventData = (PointerEventData)eventData;

            // The squared pointer movement is the credit delta, so a 3-pixel move gives 9 and
            // credits 0.9.
            PaintRaycastEraser(pointerEventData.pointerCurrentRaycast.worldPosition, pointerEventData.delta.sqrMagnitude);
        }

        public void PaintRaycastEraser(Vector3 worldPosition, float delta)
        {
            Debug.DrawRay(m_cameraTransform.position, (worldPosition - m_cameraTransform.position).normalized * 10f, Color.red, 5f);

            var hits = Physics.RaycastAll(m_cameraTransform.position, (worldPosition - m_cameraTransform.position).normalized, float.MaxValue);

            foreach (var hit in hits)
            {
                // Rays may pass other colliders first, and only hits on this object paint. Unity
                // fills textureCoord for MeshCollider hits.
                if (hit.transform != m_transform)
                {
                    continue;
                }

                DrawBrush(hit.textureCoord);
                FillPointsDistance(hit.point, delta);
            }
        }

        void MoveKnife(Vector3 worldPosition)
        {
            Knife.position = worldPosition;
        }        

        void DrawBrush(Vector2 pixelUV)
        {
            // UV (0.5, 0.25) on a 512 by 512 mask becomes pixel (256, 128).
            pixelUV.x *= MaskTexture.width;
            pixelUV.y *= MaskTexture.height;

            DrawOnTexture((int)pixelUV.x, (int)pixelUV.y);
        }

        void DrawOnTexture(int UVx, int UVy)
        {
            // Near the lower or left edge, the brush rows and columns that fall outside the mask
            // are skipped.
            var offsetH = m_brushTexHalfHeight > UVy
                ? m_brushTexHalfHeight - UVy
                : 0;

            // With a 32-pixel brush (half 16) and UVx 5, offsetW is 11 and x clamps to 0, so brush
            // column 11 lands on mask column 0.
            var offsetW = m_brushTexHalfWidth > UVx
                ? m_brushTexHalfWidth - UVx
                : 0;

            var x = Mathf.Clamp(UVx - m_brushTexHalfWidth, 0, m_maskTexWidth);
            var y = Mathf.Clamp(UVy - m_brushTexHalfHeight, 0, m_maskTexHeight);

            Color pixel;

            for (int i = offsetH; i < m_brushTexHeight; ++i)
            {
                for (int j = offsetW; j < m_brushTexWidth; ++j)
                {
                    // Columns are j and rows are i.
                    pixel = BrushTexture.GetPixel(j, i);
  
                    // Only dark brush pixels erase: black scores 0 and is written, while mid grey
                    // scores 0.5 and is skipped.
                    if (GetBrightness(pixel) < 0.3f)
                        MaskTexture.SetPixel(x + j - offsetW, y + i - offsetH, Color.black);
                }
            }

            // One Apply after the whole stamp uploads all changed pixels together.
            MaskTexture.Apply();
        }

        public void ClearMask()
        {
            if (IsComplete || !MaskTexture)
            {
                return;
            }

            for (int i = 0; i < m_maskTexWidth; i++)
            {
                for (int j = 0; j < m_maskTexHeight; j++)
                {
                    MaskTexture.SetPixel(i, j, Color.white);
                }
            }

            MaskTexture.Apply();
        }

        public void ApplyErasedMask()
        {
            m_material.SetTexture(MASK_TEX_NAME_ID, MaskTextureErased);
        }

        public void ActivateErasingPosition()
        {
            CoroutineHandler.Instance.StartCoroutine(ActivateErasingPositionCoroutine());
            
        }

        IEnumerator ActivateErasingPositionCoroutine()
        {
            var targetRotation = new Quaternion(0.1710101f, -0.03015368f, 0.1710101f, 0.9698464f);
            float lerp = 0;
            var speed = 1f;

            // The clamp makes lerp reach exactly 1, which ends the loop after about one second at
            // speed 1.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);

                // Lerping from the current rotation with a growing factor eases toward the target
                // and lands on it at the final step.
                AppleInventoryItem.localRotation = Quaternion.Lerp(AppleInventoryItem.localRotation, targetRotation, lerp);

                yield return null;
            }
        }

        public float GetBrightness(Color color)
        {
            // Luminance with Rec. 709 weights, which sum to 1, so a grey level maps to itself.
            var brightness = 0.2126f * color.r + 0.7152f * color.g + 0.0722f * color.b;
      
            return brightness;
        }

        public void OnAnimationProgress()
        {
        }

        public void SetColliderState(bool state)
        {
            m_collider.enabled = state;
        }

        void FillPointsDistance(Vector3 worldPosition, float delta)
        {
            var pointIndex = 0;
            var minDistance = float.MaxValue;
            var currDistance = 0f;

            foreach (var point in DrawingPoints)
            {
                currDistance = Vector3.Distance(worldPosition, point.position);

                // Points are credited in list order whenever one is within 0.25 units and closer
                // than every earlier credited point. Points at 0.2 then 0.1 are both credited, but
                // 0.1 then 0.2 credits only the first.
                if (currDistance < 0.25f && currDistance < minDistance)
                {
                    minDistance = currDistance;
                    // IndexOf returns the first match, so a point listed twice always credits the
                    // first slot.
                    pointIndex = DrawingPoints.IndexOf(point);

                    DistancePerPoint[pointIndex] = Mathf.Clamp(DistancePerPoint[pointIndex] + delta * 0.1f, 0f, 1f);
                }
            }

            if (GetFillPercentage() >= 0.7f)
            {
                if (OnComplete != null)
                {
                    IsComplete = true;
                    OnComplete.Invoke();
                    // Clearing the event makes completion fire once and keeps later hits out of
                    // this branch.
                    OnComplete = null;
                }
            }
        }

        private float GetFillPercentage()
        {
            float sum = 0;

            DistancePerPoint.ForEach(x => {
                sum += x;
            });

            // Ten points each at 0.7 sum to 7, and 7 / 10 = 0.7 completes the erase.
            return sum / FillThreshold;
        }
    }

}
