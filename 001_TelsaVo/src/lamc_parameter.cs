namespace TelsaVo
{
    /// <summary>
    /// A value type, so a callee given it by value changes a copy, including first.
    /// </summary>
    public struct lamc_parameter
    {
	    public float Re;			 /* 사용할 지구반경 [ km ]			*/
        public float grid;		 /* 격자간격 [ km ]				*/
        public float slat1;		 /* 표준위도 [degree]				*/
        public float slat2;		 /* 표준위도 [degree]				*/
        public float olon;		 /* 기준점의 경도 [degree]			*/
        public float olat;		 /* 기준점의 위도 [degree]			*/
        public float xo;         /* 기준점의 X좌표 [격자거리]			*/
        public float yo;         /* 기준점의 Y좌표 [격자거리]			*/
        public int first;		 /* 시작여부 (0 = 시작)				*/
    }
}
