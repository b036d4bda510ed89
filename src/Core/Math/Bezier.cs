namespace Core.Math {
    using UnityEngine;

    /// <summary>
    /// 베지어 곡선 계산해주는 객체입니다.
    /// </summary>
    [System.Serializable]
	public class Bezier {

        #region MEMBER VARIABLES

        /// <summary>
        /// 시작 위치 Vector3.
        /// </summary>
        public Vector3 p0;

        /// <summary>
        /// 시작 뒤의 위치 Vector3.
        /// </summary>
		public Vector3 p1;

        /// <summary>
        /// 끝 앞의 위치 Vector3.
        /// </summary>
		public Vector3 p2;

        /// <summary>
        /// 끝 위치 Vector3.
        /// </summary>
		public Vector3 p3;

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// 기본 생성자.
        /// </summary>
        public Bezier() {

        }


        /// <summary>
        /// 3점에 의한 베지어 곡선 계산 객체를 생성. 
        /// </summary>
        /// <param name="v0">시작 일반 Vector3 위치</param>
        /// <param name="v1">시작 후 일반 Vector3 위치</param>
        /// <param name="v2">끝 일반 Vector3 위치</param>
		public Bezier(Vector3 v0, Vector3 v1, Vector3 v2) {
            // p3 keeps its default zero here, so use this constructor with GetPoint, which never
            // reads p3.
            this.p0 = v0;
            this.p1 = v1;
            this.p2 = v2;
        }

        /// <summary>
        /// 4점에 의한 베지어 곡선 계산 객체를 생성. 
        /// </summary>
        /// <param name="v0">시작 일반 Vector3 위치</param>
        /// <param name="v1">시작 후 일반 Vector3 위치</param>
        /// <param name="v2">끝 앞 일반 Vector3 위치</param>
        /// <param name="v3">끝 일반 Vector3 위치</param>
		public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3) {
            this.p0 = v0;
            this.p1 = v1;
            this.p2 = v2;
            this.p3 = v3;
        }

        /// <summary>
        /// 시간 파라미터 t(0 >= t <= 1)에 대한 좌표값 계산.
        /// </summary>
        /// <param name="t">0부터 1사이의 값</param>
        /// <returns>베지어 좌표</returns>
        public Vector3 GetPointAtTime(float t) {
            // These are the cubic Bernstein weights. At t = 0.5 they are 0.125, 0.375, 0.375 and
            // 0.125, summing to 1. t is not clamped, so values outside 0..1 extrapolate past the
            // ends.
            float rt = 1 - t;
            float tt = t * t;
            float rtt = rt * rt;
            float ttt = tt * t;
            float rttt = rtt * rt;

            Vector3 p;

            p = rttt * p0;
            p = p + 3 * rtt * t * p1;
            p = p + 3 * rt * tt * p2;
            p = p + ttt * p3;

            return p;
        }

        /// <summary>
        /// 두지점 사이의 Vector3.Lerp 함수를 이용해서 해당 지점을 리턴합니다.
        /// </summary>
        /// <param name="t">0부터 1사이의 값</param>
        /// <returns>베지어 좌표</returns>
        public Vector3 GetPoint(float t) {
            // Nested lerps give the quadratic curve through p0, p1 and p2. At t = 0.5 this is
            // 0.25*p0 + 0.5*p1 + 0.25*p2. Vector3.Lerp clamps t, so an out-of-range t returns an
            // endpoint.
            Vector3 p = Vector3.Lerp(Vector3.Lerp(this.p0, this.p1, t), Vector3.Lerp(this.p1, this.p2, t), t);
            return p;
        }

        #endregion
    }
}
