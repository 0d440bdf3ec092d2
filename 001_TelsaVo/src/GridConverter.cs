/*
 * Converts between longitude/latitude and forecast grid coordinates with a spherical Lambert
 * conformal conic projection. GridConverter fixes the parameters once in its constructor: a
 * 6371.009 km Earth radius, 5 km cells, standard parallels 30° and 60°, and origin 126°E 38°N
 * placed at grid point (43, 136). GlobeLambertMapper.Init must run before MapToGrid or
 * MapToLatLon, since it derives the cone constant sn, the scale sf and the origin radius ro that
 * both use.
 */
using System;

namespace TelsaVo
{
    public class Grid
    {
        public float X;
        public float Y;
        public float Lat;
        public float Lon;

    }
    public class GridConverter
    {
        private GlobeLambertMapper mapper = new GlobeLambertMapper();
        private lamc_parameter map;
        private int OX_OF_MAIN_REF = 43;
        private int OY_OF_MAIN_REF = 136;
        private float xo;
        private float yo;
        private float grid;

        public GridConverter()
        {
            xo = OX_OF_MAIN_REF; //x축 (경도) 원점 //43
            yo = OY_OF_MAIN_REF; //y축 (위도) 원점 //136
            grid = 5; //격자간격 (km)

            map.Re = 6371.009f;
            map.grid = grid;

            map.slat1 = 30.0f;
            map.slat2 = 60.0f;
            map.olon = 126.0f;
            map.olat = 38.0f;
            map.xo = xo;
            map.yo = yo;
            map.first = 0;
            mapper.Init(ref map);
        }
        /// <summary>
        /// Returns fractional grid X and Y with the input longitude and latitude copied in, so the
        /// Grid carries both coordinate pairs.
        /// </summary>
        public Grid ConvertToGrid(float lon, float lat)
        { 
            Grid g = mapper.MapToGrid(lon, lat);
            g.Lon = lon;
            g.Lat = lat;
            return g;
        }
        public Grid ConvertToLatLon(float x ,float y)
        {
            Grid g = mapper.MapToLatLon(x, y);
            g.X = x;
            g.Y = y;
            return g;
        }
    }
    public class GlobeLambertMapper
    {
        double PI;
        double DEGRAD;
        double RADDEG;
        
        // 램버스 변환에 사용되는 데이터
        private lamc_parameter map;
        double re;
        double olon;
        double olat;
        double sn;
        double sf;
        double ro;

        public GlobeLambertMapper()
        {
            if (PI == 0)
            {
                PI = 3.141592;
                DEGRAD = PI / 180.0d;
                RADDEG = 180.0d / PI;
            }
        }

        public void Init(ref lamc_parameter m)
        {
            map = m;
            // Earth radius in grid cells, e.g. 6371.009 / 5 ≈ 1274.2, so projected distances come
            // out directly in grid units.
            re = map.Re / (float)map.grid;
            
            double slat1 = map.slat1 * DEGRAD;
            double slat2 = map.slat2 * DEGRAD;
            olon = map.olon * DEGRAD;
            olat = map.olat * DEGRAD;

            sn = Math.Tan(PI * 0.25 + slat2 * 0.5) / Math.Tan(PI * 0.25 + slat1 * 0.5);
            sn = Math.Log(Math.Cos(slat1) / Math.Cos(slat2)) / Math.Log(sn);
            sf = Math.Tan(PI * 0.25 + slat1 * 0.5);
            sf = Math.Pow(sf, sn)*Math.Cos(slat1) / sn;
            ro = Math.Tan(PI * 0.25 + olat*0.5);
            ro = re * sf/Math.Pow(ro,sn);
        }

        public Grid MapToGrid(float lon, float lat)
        {
            double ra, theta;
            Grid v = new Grid();
            ra = Math.Tan(PI*0.25 + lat*DEGRAD*0.5);
            ra = re * sf/Math.Pow(ra,sn);
            theta = lon*DEGRAD - olon;
            
            // Wraps the longitude offset into [-π, π] so points across the antimeridian from the
            // origin meridian map to the near side.
            if( theta > PI)
                theta -= 2.0d * PI;
                
            if( theta < -PI)
                theta += 2.0d * PI;
                
            theta *= sn;
            // Y grows northward: ro is the origin's distance from the cone apex, so a smaller ra
            // (further north) gives a larger Y.
            v.X = (float)(ra * Math.Sin(theta)) + map.xo;
            v.Y = (float)(ro - ra*Math.Cos(theta)) + map.yo;
            return v;
        }

        public Grid MapToLatLon(float x, float y)
        {
            double xn, yn, ra, alat, theta, alon;
            Grid v = new Grid();
                       
            xn = x - map.xo;
            // Inverts MapToGrid: (xn, yn) is the point relative to the cone apex and ra its
            // distance; the sign follows sn as in the forward formula.
            yn = ro - y + map.yo;
            ra = Math.Sqrt(xn*xn+yn*yn);
            if (sn < 0)
                ra = -ra;
                        
            alat = Math.Pow((re * sf / ra), (1.0 / sn));
            alat = 2.0d * Math.Atan(alat) - PI * 0.5;

            // Atan2(xn, yn) measures the angle from the y axis, matching Sin for X and Cos for Y
            // in MapToGrid; the branches pin the on-axis cases to 0 and ±π/2.
            if (Math.Abs(xn) <= 0.0)
            {
                theta = 0.0;
            }
            else
            {
                if (Math.Abs(yn) <= 0.0)
                {
                    theta = PI*0.5;
                    if(xn < 0.0)
                        theta = -theta;
                }
                else
                    theta = System.Math.Atan2(xn, yn);
            }
            alon = theta / sn + olon;
            v.Lat = (float)(alat * RADDEG);
            v.Lon = (float)(alon * RADDEG);
            return v;
        }
    }
}
