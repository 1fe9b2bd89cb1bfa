/*
 * Converts between decimal-degree GeoPoint values, integer globe-unit PointLL values (5,400,000
 * per degree, as DecimalToGlobeUnits weights them) and unit 3D vectors, and builds route geometry
 * on top of them. Great-circle points come from rotating one end's unit vector toward the other.
 * Great-circle distance comes from an iterative ellipsoid solution, which the public overload
 * turns into nautical miles by dividing by 90000. Rhumb-line distance uses a Mercator-style
 * formula scaled by EarthRadius. Routes are split into short legs and clipped to a polygon with
 * planar lon/lat segment intersection, where a crossing-count parity test decides inside or
 * outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DistanceMobileCore.Consts;
using DistanceMobileCore.Types;

namespace DistanceMobileCore.Lib
{
	/// <summary>
	/// 地理ライブラリ クラス
	/// </summary>
	public static class GeoLib
	{
		#region const
		//地球の半径
		private const double EarthRadius = 3443.9;

		//大圏航路の分割間隔
		private const double GreatCircleSplitDistance = 50.0;
		#endregion

		#region public
		/// <summary>
		/// 度値をグローブユニットに変換する
		/// </summary>
		/// <param name="value">度値</param>
		/// <returns>変換したグローブユニット値</returns>
		public static Int32 DecimalToGlobeUnits(double value)
		{
			// Splits the degrees into whole degrees, minutes, seconds and 1/1500-second parts,
			// weighted 5,400,000, 90,000, 1,500 and 1. Example: 35.5125 gives 35 degrees, then 30
			// minutes (0.5125×60 = 30.75), then 45 seconds (0.75×60), remainder 0, so 35×5400000 +
			// 30×90000 + 45×1500 = 191,767,500, which equals 35.5125×5,400,000.
			int iVal;
			int iAng;

			// Int truncates toward zero, so a negative input gives negative parts and a negative
			// total; % 360 drops whole turns (370 becomes 10) but keeps the sign.
			iVal = Int(value) % 360;

			var percentAng = Frac(value);
			var dmAng = percentAng * 60.0;
			iAng = Int(dmAng);

			var dAng = Frac(dmAng);
			var dsAng = dAng * 60.0;
			var iquarter = Int(dsAng);
			var dquarter = Frac(dsAng);
			// Only this last sub-second fraction is rounded, to the nearest 1/1500 second; the
			// earlier parts are truncated.
			var iGLb = (int)Math.Round(dquarter * 1500.0);

			return iVal * 5400000
				+ iAng * 90000
				+ iquarter * 1500
				+ iGLb;
		}

		/// <summary>
		/// double値の整数値のみ取得
		/// </summary>
		/// <param name="d">double値</param>
		/// <returns>整数値</returns>
		private static Int32 Int(double d)
		{
			// The cast truncates toward zero: Int(-2.7) is -2, not -3.
			return (int)d;
		}

		/// <summary>
		/// double値の小数値のみ取得
		/// </summary>
		/// <param name="d">double値</param>
		/// <returns>小数値</returns>
		private static Double Frac(double d)
		{
			// Keeps the sign of the input: Frac(-2.7) is about -0.7.
			return d - (int)d;
		}

		/// <summary>
		/// 剰余を求める(負の値は切り下げた商で計算する)
		/// </summary>
		/// <param name="d">被除数</param>
		/// <param name="x">除数</param>
		/// <returns>剰余</returns>
		private static double FMod(double d, double x)
		{
			// The quotient is truncated toward zero and, for negative d, lowered by one, so
			// negative inputs wrap up into the positive range. Example with x = 2π: for d = -1, y
			// becomes -1 and the result is 2π - 1.
			double y = (int)(d / x);

			if (d < 0)
			{
				--y;
			}

			var option = d - x * y;

			return option;
		}

		/// <summary>
		/// 度（arc double）をラジアン（rad double）に変換する
		/// </summary>
		/// <param name="d">度（arc double）</param>
		/// <returns>変換したラジアン（rad double）</returns>
		private static Double CnvtRad(double d)
		{
			return d * Math.PI / 180.0;
		}

		/// <summary>
		/// グローブユニット形式をnm形式に変換する
		/// </summary>
		/// <param name="value">グローブユニット形式の値</param>
		/// <returns>変換したノーティカルマイル [NM]</returns>
		public static double GlobeUnitToNauticalMiles(double value)
		{
			// One nautical mile is taken as 90,000 globe units, the same weight
			// DecimalToGlobeUnits gives one arc minute.
			return value / 90000;
		}

		//-------------------------------------------------------

		/// <summary>
		/// 大圏航路上の点を求める
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <param name="alpha">大圏航路上の割合</param>
		/// <returns>作成した2点間の大圏航路上の点情報</returns>
		public static GeoPoint GetGreatCirclePoint(GeoPoint fromPoint, GeoPoint toPoint, double alpha)
		{
			// The GeoPoint ends go through globe units and back, so the result carries the integer
			// truncation of those conversions.
			return CreateGeoPoint(GetGreatCirclePoint(CreatePointLL(fromPoint),
				CreatePointLL(toPoint), alpha));
		}

		/// <summary>
		/// 大圏航路上の点を求める(内部処理)
		/// <see cref="GeoLib.GetGreatCirclePoint( GeoPoint, GeoPoint, double)"/> 
		/// </summary>
		/// <param name="p1">開始座標</param>
		/// <param name="p2">終了座標</param>
		/// <param name="arcRatio">大圏航路上の割合</param>
		/// <returns>作成した2点間の大圏航路上の点情報</returns>
		private static PointLL GetGreatCirclePoint(PointLL p1, PointLL p2, double arcRatio)
		{
			// Ratios at or beyond the ends return that end point itself, with no vector math.
			if (arcRatio <= 0.0)
			{
				return p1;
			}
			if (arcRatio >= 1.0)
			{
				return p2;
			}

			// Both ends become 3D Cartesian points and are then normalized to unit vectors, so the
			// fixed radius used by CreatePoint3D drops out.
			Point3D p13d = CreatePoint3D(p1);
			Point3D p23d = CreatePoint3D(p2);

			V3D v13d = Normalize(new V3D(p13d.IWorldX, p13d.IWorldY, p13d.IWorldZ));
			V3D v23d = Normalize(new V3D(p23d.IWorldX, p23d.IWorldY, p23d.IWorldZ));


			double[] r = new double[9];

			//=== the cross product of v1 and v2 === 
			V3D v0 = new V3D(); ;

			v0.X = v13d.Y * v23d.Z - v13d.Z * v23d.Y;
			v0.Y = v13d.Z * v23d.X - v13d.X * v23d.Z;
			v0.Z = v13d.X * v23d.Y - v13d.Y * v23d.X;
			// v0 is the rotation axis, perpendicular to the plane through both points and the
			// centre; when the points coincide it is near zero and Normalize leaves it as it is.
			v0 = Normalize(v0);

			//=== the inner (dot) product of v1 and v2 ===
			double Alpha = (v13d.X * v23d.X + v13d.Y * v23d.Y + v13d.Z * v23d.Z);

			// The acos of the dot product is the central angle between the ends, and arcRatio
			// picks that fraction of the arc. The sign is negated because r below is the transpose
			// of the usual quaternion rotation matrix and so turns the opposite way; together, v1
			// turns toward v2.
			Alpha = -Math.Acos(Alpha) * arcRatio;


			//=== angle formed by A ===  
			Quaternion Q = new Quaternion();
			// A unit quaternion for a rotation by angle A about a unit axis holds cos(A/2) and
			// sin(A/2) times the axis.
			var AlphaSIN = Math.Sin(Alpha * 0.5);
			var AlphaCOS = Math.Cos(Alpha * 0.5);

			//=== make quaternion ===
			Q.W = AlphaCOS;
			Q.X = v0.X * AlphaSIN;
			Q.Y = v0.Y * AlphaSIN;
			Q.Z = v0.Z * AlphaSIN;

			//=== quaternion to matrix ===  
			double qx2 = Q.X + Q.X;
			double qy2 = Q.Y + Q.Y;
			double qz2 = Q.Z + Q.Z;
			double q1q1 = Q.X * qx2;
			double q1q2 = Q.X * qy2;
			double q1q3 = Q.X * qz2;
			double q2q2 = Q.Y * qy2;
			double q2q3 = Q.Y * qz2;
			double q3q3 = Q.Z * qz2;
			double q0q1 = Q.W * qx2;
			double q0q2 = Q.W * qy2;
			double q0q3 = Q.W * qz2;

			r[0] = 1.0 - (q2q2 + q3q3);
			r[1] = q1q2 + q0q3;
			r[2] = q1q3 - q0q2;
			r[3] = q1q2 - q0q3;
			r[4] = 1.0 - (q1q1 + q3q3);
			r[5] = q2q3 + q0q1;
			r[6] = q1q3 + q0q2;
			r[7] = q2q3 - q0q1;
			r[8] = 1.0 - (q1q1 + q2q2);

			//=== interpolate by rotating v1 with Q === 
			V3D v4 = new V3D();

			// Multiplying v1 by r moves it along the great circle. Example: arcRatio 0.5 on two
			// points 90 degrees apart gives the vector 45 degrees from each.
			v4.X = r[0] * v13d.X + r[1] * v13d.Y + r[2] * v13d.Z;
			v4.Y = r[3] * v13d.X + r[4] * v13d.Y + r[5] * v13d.Z;
			v4.Z = r[6] * v13d.X + r[7] * v13d.Y + r[8] * v13d.Z;

			//=== scaled target is normalized === 
			v4 = Normalize(v4);

			return CreatePointLL(v4);
		}

		/// <summary>
		/// ラムリング航路上の座標を求める
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <param name="alpha">ラムリング航路上の割合</param>
		/// <returns>作成した2点間のラムリング航路上の座標情報</returns>
		public static GeoPoint GetRhumblinePoint(GeoPoint fromPoint, GeoPoint toPoint, double alpha)
		{
			//変数初期化
			GeoPoint frompoint = fromPoint;
			GeoPoint topoint = toPoint;
			GeoPoint midPoint;
			double distance;
			double midDistance;

			// An alpha at or past either end returns the given end point object itself.
			if (alpha >= 1)
			{
				//toPointの設定		
				return toPoint;
			}
			if (alpha <= 0)
			{
				//fromPointの設定		
				return fromPoint;
			}

			//開始座標から目標座標までの距離
			distance = CalcRhumbDistance(fromPoint, toPoint) * alpha;

			//開始、終了座標間の真ん中の座標を
			//求めていく処理
			for (int d = 0; d < 100; d++)
			{
				//開始座標と終了座標の
				//真ん中の座標を求める
				midPoint = GetMidPoint(frompoint, topoint, 0.5);

				//開始座標から真ん中の座標までの距離
				midDistance = CalcRhumbDistance(frompoint, midPoint);
				if (Math.Abs(distance - midDistance) < 0.0001)
				{
					return midPoint;
				}

				//distanceの値と
				//開始座標から真ん中の座標までの距離を比較
				if (midDistance > distance)
				{
					//終了座標の更新
					topoint = midPoint;
				}
				else
				{
					//開始座標の更新
					frompoint = midPoint;
					// After frompoint advances, distance holds the length still to go from the new
					// start, so the next comparison measures from there.
					distance -= midDistance;
				}
			}
			// If 100 halvings never match the target, the last start point is returned.
			return frompoint;
		}

		/// <summary>
		/// 指定された内分比で、ラムリング航路上の座標を求める
		/// interval指定時
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <param name="alpha">内分比</param>
		/// <param name="interval">分点間の距離</param>
		/// <returns>内分比間の座標</returns>
		public static GeoPoint GetRhumblinePoint(GeoPoint fromPoint, GeoPoint toPoint, double alpha, int interval)
		{
			//引数のinterval初期値指定時
			if (interval <= 0)
			{
				// A non-positive interval falls back to bisection over the whole line.
				return GetRhumblinePoint(fromPoint, toPoint, alpha);
			}

			//変数初期化
			double targetDistance = 0;
			int lineCount = 0;
			double totalpoint = 0;
			double distperpoint = 0.0;
			double nextdistperpoint = 0.0;

			GeoPoint bordPoint;
			GeoPoint midpoint;
			double distance = 0.0;

			//開始座標から終了座標までの距離
			distance = CalcGreatCircleDistance(fromPoint, toPoint);

			//ラムリング航路に沿った目標地点までの距離
			targetDistance = CalcRhumbDistance(fromPoint, toPoint, interval) * alpha;

			//リッスンの分割数(端数切上げ)
			lineCount = (int)Math.Ceiling(distance / interval);

			// Walks lineCount great-circle pieces of interval nautical miles each (the last may be
			// shorter). Each piece's rhumb length is subtracted from targetDistance until the
			// target falls inside a piece, which is then bisected. Example: distance 120 and
			// interval 50 give 3 pieces with ratio bounds 0, 0.417, 0.833 and 1.0 (clamped).
			for (int cnt = 0; cnt < lineCount; cnt++)
			{
				//リッスンの分割点間距離(割合で)					
				distperpoint = cnt * interval / distance;

				//次の分割点間距離(割合で、1以下)
				nextdistperpoint = Math.Min((cnt + 1) * interval / distance, 1.0);

				//分点の取得(大圏航路)
				midpoint = GetGreatCirclePoint(fromPoint, toPoint, distperpoint);
				bordPoint = GetGreatCirclePoint(fromPoint, toPoint, nextdistperpoint);

				//分点間のラムリング航路上の距離の取得
				totalpoint = CalcRhumbDistance(midpoint, bordPoint);

				//残りの距離と分割一つの距離で比較
				if (targetDistance <= totalpoint)
				{
					//分割一つずつの座標(端数)
					return GetRhumblinePoint(midpoint, bordPoint, targetDistance / totalpoint);
				}
				// If no piece holds the target, for example through rounding at the far end,
				// toPoint is returned.
				targetDistance -= totalpoint;
			}

			//分割数で間の位置情報を返変数
			return toPoint;
		}

		/// <summary>
		/// 開始、終了座標間を指定された割合で内分する座標を計算する
		/// </summary>
		/// <param name="fromp">開始座標</param>
		/// <param name="top">終了座標</param>
		/// <param name="ratio">内分比</param>
		/// <returns>開始、終了座標間の内分点の座標</returns>
		private static GeoPoint GetMidPoint(GeoPoint fromp, GeoPoint top, double ratio)
		{
			//変数初期化
			double Lonmid = 0.0;
			// The clones let the longitude shift below change only local copies, not the caller's
			// points.
			fromp = fromp.Clone();
			top = top.Clone();

			//本初経線をまたいでいるかどうか判定
			if (Math.Abs(fromp.Longitude - top.Longitude) > 180.0)
			{
				// When the ends are more than 180 degrees apart, the smaller longitude gets 360
				// added, so the interpolation goes the short way across ±180. Example: 170 and
				// -170 become 170 and 190; ratio 0.75 gives 185, which the wrap below turns into
				// -175.
				if (fromp.Longitude < top.Longitude)
				{
					//マイナスをプラスに
					fromp.Longitude += 360.0;
				}
				else
				{
					top.Longitude += 360.0;
				}
			}

			//値の取得
			Lonmid = fromp.Longitude + (top.Longitude - fromp.Longitude) * ratio;
			// Latitude and longitude are interpolated linearly in degrees.
			double Latmid = fromp.Latitude + (top.Latitude - fromp.Latitude) * ratio;

			//360度超えてた時の調整
			if (Lonmid > 180.0)
			{
				Lonmid -= 360.0;
			}

			//位置情報を返す
			return new GeoPoint(Latmid, Lonmid);
		}

		/// <summary>
		/// 開始座標から終了座標までを大圏航路上で分割し、区間ごとのラムリング航路上の距離を合計する
		/// intervalが指定されているとき
		/// </summary>
		/// <param name="fromp">開始座標</param>
		/// <param name="top">終了座標</param>
		/// <param name="interval">分割する座標間の間隔</param>
		/// <returns>区間ごとのラムリング航路上の距離の合計</returns>
		private static double CalcRhumbDistance(GeoPoint fromp, GeoPoint top, int interval)
		{
			//変数初期化
			double retdist = 0.0;
			PointLL midpoint1;
			PointLL midpoint2;
			int cntline = 0;
			double distance;

			//開始座標から終了座標までの距離
			distance = CalcGreatCircleDistance(fromp, top);

			//引数のintervalの値で
			//大圏航路で開始、終了座標を分割
			cntline = (int)Math.Ceiling(distance / interval);
			// Each piece's ends lie on the great circle from fromp to top at ratios
			// Index×interval/distance, and the rhumb lengths of the pieces are summed. Identical
			// ends give distance 0, so cntline is 0 and 0 is returned.
			for (int Index = 0; Index < cntline; Index++)
			{
				PointLL fromLL = CreatePointLL(fromp);
				PointLL toLL = CreatePointLL(top);
				double ratio = interval / distance;

				//分割点の取得
				//分割した区間の始まりの座標(A)
				midpoint1 = GetGreatCirclePoint(fromLL, toLL, Index * ratio);

				//分割した区間の終わりの座標(B)
				midpoint2 = GetGreatCirclePoint(fromLL, toLL, Math.Min((Index + 1) * ratio, 1.0));

				//開始(A)、終了(B)座標間のラムリング航路上の距離
				retdist += CalcRhumbDistance(CreateGeoPoint(midpoint1), CreateGeoPoint(midpoint2));
			}
			return retdist;
		}

		/// <summary>
		/// 開始座標から終了座標までのラムリング航路上の距離を計算する
		/// </summary>
		/// <param name="p1">開始座標</param>
		/// <param name="p2">終了座標</param>
		/// <returns>ラムリング航路上の距離</returns>
		private static double CalcRhumbDistance(GeoPoint p1, GeoPoint p2)
		{
			double benLon = 0, psi1 = 0, psi2 = 0, deltaPsi = 0, deltaLong = 0;
			if (p1.Equals(p2.Longitude))
			{
				return 0;
			}

			try
			{
				// Both latitudes are converted to radians.
				psi1 = CnvtRad(p1.Latitude);
				psi2 = CnvtRad(p2.Latitude);
				deltaPsi = psi2 - psi1;
				benLon = CnvtRad(p2.Longitude);
				var rad = CnvtRad(p1.Longitude);
				// Both wrapped differences are non-negative; taking the smaller picks the shorter
				// way round in longitude. Example: from 170 to -170 the wraps are 20 and 340
				// degrees, so 20 degrees (in radians) is used.
				deltaLong = FMod(benLon - rad, 2 * Math.PI);
				var ang = FMod(rad - benLon, 2 * Math.PI);

				if (deltaLong >= ang)
				{
					deltaLong = ang;
				}

				// deltaPhi is the difference of Mercator stretched latitudes, and q =
				// deltaPsi/deltaPhi scales the longitude change to true length. For an east-west
				// line deltaPhi is 0, so q falls back to the cosine of the latitude.
				var deltaPhi = Math.Log(Math.Tan(psi2 / 2 + Math.PI / 4) / Math.Tan(psi1 / 2 + Math.PI / 4));
				var q = deltaPhi != 0 ? deltaPsi / deltaPhi : Math.Cos(psi1);
				// Pythagoras on the latitude change and the scaled longitude change gives the
				// angular length in radians, which is then scaled by EarthRadius.
				var d = Math.Sqrt(q * q * (deltaLong * deltaLong) + deltaPsi * deltaPsi);
				var distance = EarthRadius * d;
				return distance;
			}
			catch (Exception ex)
			{
				// Any exception yields a distance of 0.
				return 0;
			}

		}


		/// <summary>
		/// 開始座標から終了座標までをグローブユニット基準で距離を取得
		/// <para>wgs84を使用</para>
		/// </summary>
		/// <param name="p1">開始座標</param>
		/// <param name="p2">終了座標</param>
		/// <returns>開始座標から終了座標までの距離</returns>
		private static double CalcGreatCircleDistance(PointLL p1, PointLL p2)
		{
			double x, d, sx, sy, cy, y, sa, c2a, cz, e, c;
			// Identical globe-unit points return 0 before the iteration, where sy would be 0 and
			// sa would become 0/0.
			if (p1.ILongX == p2.ILongX && p1.ILatY == p2.ILatY)
			{
				return 0.0;
			}

			//楕円体の扁平率f
			double wf = 0.0033528106647474805;
			double wr = 1d - wf;

			// tu1 and tu2 are tangents of the reduced latitudes, that is, the tangent of latitude
			// scaled by 1 - flattening.
			double tu1 = wr * Math.Sin(p1.ILatY * 3.2320912073969064E-09) / Math.Cos(p1.ILatY * 3.2320912073969064E-09);
			double tu2 = wr * Math.Sin(p2.ILatY * 3.2320912073969064E-09) / Math.Cos(p2.ILatY * 3.2320912073969064E-09);
			double cu1 = 1d / Math.Sqrt(tu1 * tu1 + 1d);
			double su1 = cu1 * tu1;
			double cu2 = 1d / Math.Sqrt(tu2 * tu2 + 1d);
			double s = cu1 * cu2;
			double baz = s * tu2;
			double faz = baz * tu1;
			x = p2.ILongX * 3.2320912073969064E-09 - p1.ILongX * 3.2320912073969064E-09;

			// Iterates the longitude difference on the auxiliary sphere, with d as the previous
			// value and x as the new one, until they differ by less than 5E-14. sy and cy are the
			// sine and cosine of the angular distance y, sa is the sine of the equatorial azimuth,
			// and c2a is its cosine squared.
			do
			{
				sx = Math.Sin(x);
				tu1 = cu2 * sx;
				tu2 = baz - su1 * cu2 * Math.Cos(x);
				sy = Math.Sqrt(tu1 * tu1 + tu2 * tu2);
				cy = s * Math.Cos(x) + faz;
				y = Math.Atan2(sy, cy);
				sa = s * sx / sy;
				c2a = -sa * sa + 1d;
				cz = faz + faz;
				// When c2a is 0, for example with both points on the equator, cz stays 2×faz
				// rather than dividing by zero.
				if (c2a > 0d)
				{
					cz = -cz / c2a + cy;
				}
				e = cz * cz * 2d - 1d;
				c = ((-3d * c2a + 4d) * wf + 4d) * c2a * wf / 16.0;
				d = x;
				x = ((e * cy * c + cz) * sy * c + y) * sa;
				x = (1d - c) * x * wf + p2.ILongX * 3.2320912073969064E-09 - p1.ILongX * 3.2320912073969064E-09;
			}
			while (Math.Abs(d - x) >= 5E-14);

			// Series terms in c2a correct y. The product with GeoConsts.Wgs84A and wr gives the
			// length, which the public overload passes through GlobeUnitToNauticalMiles.
			x = Math.Sqrt((1d / wr / wr - 1d) * c2a + 1d) + 1d;
			x = (x - 2d) / x;
			c = 1d - x;
			c = (x * x * 0.25 + 1d) / c;
			d = (0.375 * (x * x) - 1d) * x;
			x *= cy;
			s = 1d - e - e;

			return (((sy * sy * 4d - 3d) * (s * cz * d / 6.0 - x) * d * 0.25 + cz) * sy * d + y) * c * GeoConsts.Wgs84A * wr;
		}

		/// <summary>
		/// 開始座標から終了座標までの距離を取得
		/// <para>L線：大円航路、RL線：ラムリング航路</para>
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <returns>開始座標から終了座標までの距離をノーティカルマイルで返す</returns>
		public static double CalcGreatCircleDistance(GeoPoint fromPoint, GeoPoint toPoint)
		{
			// The result is in nautical miles.
			var dis = CalcGreatCircleDistance(CreatePointLL(fromPoint), CreatePointLL(toPoint));
			return GlobeUnitToNauticalMiles(dis);
		}

		/// <summary>
		/// 開始座標から終了座標までの距離を取得
		/// <para>L線：大円航路、RL線：ラムリング航路</para>
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <param name="isRhumbline">航路状態</param>
		/// <param name="interval">分割する座標間の間隔</param>
		/// <returns>開始座標から終了座標までの距離</returns>
		public static double CalcDistance(GeoPoint fromPoint, GeoPoint toPoint, bool isRhumbline, int interval = 0)
		{
			// A great-circle distance ignores interval. A rhumb distance uses the piecewise sum
			// when interval is positive and the single formula otherwise.
			if (!isRhumbline)
			{
				return CalcGreatCircleDistance(fromPoint, toPoint);
			}

			if (interval > 0)
			{
				return CalcRhumbDistance(fromPoint, toPoint, interval);
			}

			return CalcRhumbDistance(fromPoint, toPoint);
		}

		/// <summary>
		/// 指定された点の配列から距離を計算
		/// <para>L線：大円航路、RL線：ラムリング航路</para>
		/// </summary>
		/// <param name="pointList">連絡する座標情報</param>
		/// <param name="isRhumbline">航路状態</param>
		/// <param name="interval">分割する座標間の間隔</param>
		/// <returns>座標間の距離</returns>
		public static double CalcDistance(List<GeoPoint> pointList, bool isRhumbline, int interval = 0)
		{
			double dist = 0;

			// Sums consecutive pairs, so a list with 0 or 1 points gives 0.
			for (int Index = 1; Index < pointList.Count; Index++)
			{
				dist += CalcDistance(pointList[Index - 1], pointList[Index], isRhumbline, interval);
			}

			return dist;
		}

		/// <summary>
		/// 指定された点の配列から大圏航路上の点の配列を取得
		/// </summary>
		/// <param name="sourceLine">連絡する座標情報</param>
		/// <returns>大圏航路上の座標情報</returns>
		public static List<GeoPoint> GetGreatCircleLine(List<GeoPoint> sourceLine)
		{
			//変数初期化
			List<GeoPoint> retLineList = new List<GeoPoint>();

			// Each leg's last point is dropped because it equals the next leg's first point; the
			// final source point is appended once after the loop. An empty list returns empty, and
			// a single point returns just that point.
			for (int Index = 1; Index < sourceLine.Count; Index++)
			{
				//リッスンの各座標取得
				List<GeoPoint> lineLink = GetGreatCircleLine(sourceLine[Index - 1],
					sourceLine[Index]);

				//取得したリッスンを追加する
				retLineList.AddRange(lineLink.GetRange(0, lineLink.Count - 1));
			}

			//リッスンの最後の座標追加
			if (sourceLine.Count > 0)
			{
				retLineList.Add(sourceLine.Last());
			}
			return retLineList;
		}

		/// <summary>
		/// 大圏航路上の座標を取得
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <returns>大圏航路上の座標</returns>
		public static List<GeoPoint> GetGreatCircleLine(GeoPoint fromPoint, GeoPoint toPoint)
		{
			//変数初期化
			List<GeoPoint> retLineList = new List<GeoPoint>();

			// interval is the number of pieces: one per full 50 nautical miles, plus one. Example:
			// 120 NM gives 3 pieces, so points at 1/3 and 2/3 sit between the ends. A leg under 50
			// NM returns only its two ends.
			double interval = Math.Floor(CalcGreatCircleDistance(fromPoint, toPoint) / GreatCircleSplitDistance) + 1.0;

			//開始座標追加
			retLineList.Add(fromPoint);

			//リッスンの分割数分まで繰り返し
			for (int Index = 1; Index < interval; Index++)
			{
				//割合計算
				double Alpha = Math.Min(Index / interval, 1.0);

				//大圏航路上の次の点
				retLineList.Add(GetGreatCirclePoint(fromPoint, toPoint, Alpha));
			}

			//終了座標追加
			retLineList.Add(toPoint);

			//大圏航路上の点の配列を返す
			return retLineList;
		}
		#endregion

		#region ラムリング航路
		/// <summary>
		/// ラムリング航路上の座標を求める
		/// <para>指定された内分点間隔で分割する</para>
		/// </summary>
		/// <param name="fromPoint">開始座標</param>
		/// <param name="toPoint">終了座標</param>
		/// <param name="interval">分点間の距離</param>
		/// <returns>分割した座標情報</returns>
		public static List<GeoPoint> GetRhumbLine(GeoPoint fromPoint, GeoPoint toPoint, int interval)
		{
			//変数初期化
			List<GeoPoint> retLinePoint = new List<GeoPoint>();

			//開始座標から終了座標までの距離			
			var distance = CalcGreatCircleDistance(fromPoint, toPoint);

			//intervalの指定確認(0じゃない時は)
			var lineCount = interval != 0 ? Math.Floor(distance / interval) + 1.0 : 0.0;

			//開始座標
			retLinePoint.Add(fromPoint);

			// Intermediate points lie on the great circle, every interval nautical miles from the
			// start. An interval of 0 makes lineCount 0, so only the two ends are returned.
			// Example: 120 NM with interval 50 adds points at 50/120 and 100/120.
			for (int Index = 1; Index < lineCount; Index++)
			{
				//開始座標から終了座標までの距離で
				//分割数の割合の値
				double dist = (Index * interval) / distance;

				//開始座標から終了座標までの
				//分割数の座標の計算
				retLinePoint.Add(GetGreatCirclePoint(fromPoint, toPoint, dist));
			}

			//終了座標
			retLinePoint.Add(toPoint);

			return retLinePoint;
		}
		/// <summary>
		/// 指定された点の配列から分割した座標の配列を取得
		/// </summary>
		/// <param name="sourceLine">開始座標から終了座標までの値</param>
		/// <param name="interval">インターバル</param>
		/// <returns>座標情報</returns>
		public static List<GeoPoint> GetRhumbLine(List<GeoPoint> sourceLine, int interval)
		{
			List<GeoPoint> retLineList = new List<GeoPoint>();
			// Legs are joined as in GetGreatCircleLine: the last point of each leg is dropped and
			// the final source point is appended once.
			for (int Index = 1; Index < sourceLine.Count; Index++)
			{
				//リッスンの各座標取得
				List<GeoPoint> lineLink = GetRhumbLine(sourceLine[Index - 1],
					sourceLine[Index], interval);

				//取得したリッスンを追加する
				retLineList.AddRange(lineLink.GetRange(0, lineLink.Count - 1));
			}

			//リッスンの最後の座標追加
			if (sourceLine.Count > 0)
			{
				retLineList.Add(sourceLine.Last());
			}
			return retLineList;
		}
		#endregion

		#region 交点算出
		/// <summary>
		/// 基準座標からの距離順になる位置に座標を挿入する
		/// </summary>
		/// <param name="crossPoint">挿入する座標</param>
		/// <param name="startPoint">基準座標</param>
		/// <param name="pointList">挿入先の座標リスト</param>
		private static void SortPointsFromKeyPositions(GeoPoint crossPoint, GeoPoint startPoint, ref List<GeoPoint> pointList)
		{
			// Finds the first index whose point is farther from startPoint than crossPoint and
			// inserts there, keeping the list in distance order; a point at an equal distance goes
			// after the existing entries.
			int i = 0;
			foreach (var Point in pointList)
			{
				var start2Now = CalcGreatCircleDistance(startPoint, crossPoint);
				var start2Point = CalcGreatCircleDistance(startPoint, Point);

				if (start2Now < start2Point)
				{
					break;
				}
				i++;
			}

			//距離順の位置に挿入
			pointList.Insert(i, crossPoint);
		}
		/// <summary>
		/// line と polygon の交点取得
		/// </summary>
		/// <param name="line">ライン情報</param>
		/// <param name="polygon">境界ポリゴン</param>
		/// <returns>開始座標からの距離順の交点リスト</returns>
		/// <remarks>交差しないときは Empty</remarks>
		public static List<GeoPoint> GetCrossPointList(GeoLine line, Polygon polygon)
		{
			// A line spanning 180 or more degrees of longitude is taken to cross ±180. Its
			// negative longitudes get 360 added on targetLine, so the planar intersection sees one
			// continuous segment.
			var isLine180Over = Math.Abs(line.FromPoint.Longitude - line.ToPoint.Longitude) >= 180;

			//入力線分の経度の180度問題を回避する
			GeoLine targetLine = line.Clone();
			var isOver180 = isLine180Over && line.FromPoint.Longitude < 0 ? 360 : 0;
			var toOver180 = isLine180Over && line.ToPoint.Longitude < 0 ? 360 : 0;

			targetLine.FromPoint.Longitude += isOver180;
			targetLine.ToPoint.Longitude += toOver180;

			List<GeoPoint> crossPointList = new List<GeoPoint>();
			// Each polygon vertex is paired with the next one, and the last vertex with the first,
			// closing the ring.
			for (int Index = 0; Index < polygon.Count(); Index++)
			{
				//ポリゴンの末端の時 最初のポイントを参照する
				var otherPoint = !ReferenceEquals(polygon[Index], polygon.Last())
					? polygon[Index + 1]
					: polygon.First();

				GeoLine polyline = new GeoLine(polygon[Index], otherPoint);

				// 入力境界ポリゴンの経度の180度問題を回避する
				var bufLine = polyline.Clone();
				// A polygon edge is shifted as a whole, by the sign of its start longitude, and
				// only when the input line crosses ±180.
				var isBufOver180 = isLine180Over && polyline.FromPoint.Longitude < 0 ? 360 : 0;
				bufLine.FromPoint.Longitude += isBufOver180;
				bufLine.ToPoint.Longitude += isBufOver180;

				//ポリゴンの線分が線分と交差しているなら交点を登録
				if (TryGetCrossPoint(targetLine, bufLine, out GeoPoint crossPoint))
				{
					// Crossings found in shifted coordinates are moved back below 180.
					if (isLine180Over && crossPoint.Longitude > 180)
					{
						crossPoint = new GeoPoint(crossPoint.Latitude, crossPoint.Longitude - 360);
					}
					// Crossings are ordered by great-circle distance from the caller's original
					// start point.
					SortPointsFromKeyPositions(crossPoint, line.FromPoint, ref crossPointList);
				}
			}
			return crossPointList;
		}

		/// <summary>
		/// リッスンと境界ポリゴンが重なる箇所の線分のみを抽出
		/// </summary>
		/// <param name="geoPoints">リッスンを構成する座標情報</param>
		/// <param name="polygon">境界ポリゴン情報</param>
		/// <param name="isRhumbline">航路状態</param>
		/// <param name="interval">分割する間隔</param>
		/// <returns>境界ポリゴンとリッスンが重なる線分</returns>
		public static List<GeoLine> FindOverlapedLines(List<GeoPoint> geoPoints, Polygon polygon, bool isRhumbline, int interval = 0)
		{
			// For each leg, the route is split into short segments (GetRhumbLine or
			// GetGreatCircleLine), each segment is clipped to the polygon, and the clipped pieces
			// are collected in leg order.
			List<GeoLine> retGeoLine = new List<GeoLine>();
			for (var itr = 1; itr < geoPoints.Count; itr++)
			{
				//リッスンの各座標取得
				var lineList = isRhumbline ? GetRhumbLine(geoPoints[itr - 1], geoPoints[itr], interval)
					: GetGreatCircleLine(geoPoints[itr - 1], geoPoints[itr]);

				//変数初期化
				List<GeoLine> lineList1 = new List<GeoLine>();
				for (var index = 1; index < lineList.Count; index++)
				{
					var Line = new GeoLine(lineList[index - 1], lineList[index]);

					//交差点取得
					List<GeoLine> crossing = FindOverlapedLines(Line, polygon);
					int isEqual;
					// On great-circle legs, a single clipped piece that begins where the previous
					// piece ended extends that piece instead of adding a new one, so a stretch
					// that stays inside across split points remains one line.
					if (!isRhumbline && crossing.Count == 1 && lineList1.Count > 0 &&
						lineList1.Last().ToPoint.Equals(crossing[0].FromPoint))
					{
						isEqual = 0;
					}
					else
					{
						isEqual = 1;
					}

					//比較
					if (isEqual == 0)
					{
						lineList1.Last().ToPoint = crossing[0].ToPoint;
					}
					else
					{
						lineList1.AddRange(crossing);
					}
				}
				retGeoLine.AddRange(lineList1);
			}
			return retGeoLine;
		}

		/// <summary>
		/// 引数のトレースラインが境界ポリゴンに乗ってる箇所のみを引数の座標配列で返却する
		/// </summary>
		/// <param name="line">リッスンを構成するトレースライン</param>
		/// <param name="polygon">境界ポリゴン情報</param>
		/// <returns>境界ポリゴン内にあるトレースライン</returns>
		private static List<GeoLine> FindOverlapedLines(GeoLine line, Polygon polygon)
		{
			//return値の変数初期化
			List<GeoLine> data = new List<GeoLine>();

			//リッスンを構成する線分と境界ポリゴンの交点
			var cPList = GetCrossPointList(line, polygon);

			// Crossings alternate between entering and leaving. A start inside the polygon opens a
			// piece at FromPoint, and each crossing either closes the open piece or opens a new
			// one.
			GeoPoint startp = IsInPolygon(polygon, line.FromPoint) ? line.FromPoint : null;

			foreach (var Point in cPList)
			{
				if (startp == null)
				{
					startp = Point;
				}
				else
				{
					//追加
					data.Add(new GeoLine(startp, Point));

					//初期化
					startp = null;
				}
			}

			// A piece still open at the end is closed at ToPoint only if ToPoint tests inside;
			// otherwise it is dropped.
			if (startp != null)
			{
				if (IsInPolygon(polygon, line.ToPoint))
				{
					data.Add(new GeoLine(startp, line.ToPoint));
				}
			}

			return data;
		}
		#endregion

		#region 範囲内
		/// <summary>
		/// ポリゴンと座標を比較し、範囲内か否かを判定する
		/// </summary>
		/// <param name="polygon">ポリゴン情報</param>
		/// <param name="point">比較点情報</param>
		/// <returns>範囲内ならtrue</returns>
		public static bool IsInPolygon(this Polygon polygon, GeoPoint point)
		{
			// Parity test: the segment from point to a fixed point is intersected with every
			// polygon edge, and an odd crossing count means inside. The parity reflects
			// containment only while that fixed point lies outside the polygon.
			GeoPoint detectPoint = new GeoPoint(-80.3412, -80.3412);
			var crossPoints = GetCrossPointList(new GeoLine(point, detectPoint), polygon);

			if (crossPoints.Count % 2 == 1)
			{
				return true;
			}
			return false;
		}

		#endregion

		#region 交点
		/// <summary>
		/// ２つのラインの交点があるかを取得し、交点がある場合は座標を取得
		/// </summary>
		/// <param name="line1">ライン情報１</param>
		/// <param name="line2">ライン情報２</param>
		/// <param name="crossPoint">ライン情報１、２の交点</param>
		/// <returns>交点はあるかのフラグ</returns>
		public static bool TryGetCrossPoint(GeoLine line1, GeoLine line2, out GeoPoint crossPoint)
		{
			// Longitude is x and latitude is y, and the segments are intersected as straight lines
			// in degrees. When no crossing is found, crossPoint keeps the placeholder (-1000,
			// -1000).
			double x0 = 0, y0 = 0, x1 = 0, y1 = 0, x2 = 0, y2 = 0, x3 = 0, y3 = 0;
			crossPoint = new GeoPoint(-1000.0, -1000.0);

			x0 = line1.FromPoint.Longitude;
			y0 = line1.FromPoint.Latitude;
			x1 = line1.ToPoint.Longitude;
			y1 = line1.ToPoint.Latitude;

			x2 = line2.FromPoint.Longitude;
			y2 = line2.FromPoint.Latitude;
			x3 = line2.ToPoint.Longitude;
			y3 = line2.ToPoint.Latitude;


			// parameter is the 2D cross product of the two direction vectors; zero means parallel
			// or collinear, which is reported as no crossing.
			var parameter = (y3 - y2) * (x1 - x0) - (x3 - x2) * (y1 - y0);

			if (parameter == 0) return false;
			// t0 and t1 are the positions along line1 and line2, and both must lie in [0, 1]
			// inclusive. Example: line1 (0,0)-(2,2) and line2 (0,2)-(2,0) give parameter -8, t0 =
			// t1 = 0.5, and a crossing at (1,1).
			var t0 = ((x3 - x2) * (y0 - y2) - (y3 - y2) * (x0 - x2)) / parameter;
			var t1 = ((x1 - x0) * (y0 - y2) - (y1 - y0) * (x0 - x2)) / parameter;

			if (!IsBetween(t0, 0.0, 1.0) || !IsBetween(t1, 0.0, 1.0)) return false;
			// Segments that start at the same point are not counted as crossing.
			if (t0 == 0.0 && t1 == 0.0) return false;

			var crossX = x0 + t0 * (x1 - x0);
			var crossY = y0 + t0 * (y1 - y0);

			crossPoint = new GeoPoint(crossY, crossX);

			return true;
		}

		/// <summary>
		/// 値の範囲判定
		/// </summary>
		/// <param name="d">double</param>
		/// <param name="x">最小値</param>
		/// <param name="y">最大値</param>
		private static bool IsBetween(double d, double x, double y)
		{
			return x <= d && d <= y;
		}
		#endregion

		#region コンバート
		/// <summary>
		/// ジオポインタからグローブユニット形式の座標に変換する
		/// </summary>
		/// <param name="geoPoint">ジオポインタ</param>
		/// <returns>グローブユニット形式の座標</returns>
		public static PointLL CreatePointLL(GeoPoint geoPoint)
		{
			// Longitudes past ±180 degrees (972,000,000 units) are moved by 360 degrees
			// (1,944,000,000 units). Example: 190 gives 1,026,000,000, then -918,000,000, which is
			// -170. Latitude is not wrapped, and the height is 0.
			var x = DecimalToGlobeUnits(geoPoint.Longitude);
			if (x > 972000001)
			{
				x -= 1944000000;
			}
			else if (x < -972000001)
			{
				x += 1944000000;
			}
			var y = DecimalToGlobeUnits(geoPoint.Latitude);
			var z = 0;
			return new PointLL(x, y, z);
		}

		/// <summary>
		/// v3d形式の座標からグローブユニット形式の座標に変換する
		/// </summary>
		/// <param name="v3d">v3d形式の座標</param>
		/// <returns>グローブユニット形式の座標</returns>
		public static PointLL CreatePointLL(V3D v3d)
		{
			// X and Z are the equatorial-plane axes matching CreatePoint3D (x uses sin lon, z uses
			// cos lon), and Y is the polar axis.
			var iLongX = (int)(Math.Atan2(v3d.X, v3d.Z) * (180.0 / Math.PI * 5400000.0));
			// Asin needs Y in [-1, 1], so v3d must be of unit length; the int casts truncate
			// toward zero.
			var iLatY = (int)(Math.Asin(v3d.Y) * (180.0 / Math.PI * 5400000.0));
			var iHeightZ = (int)(0);

			return new PointLL(iLongX, iLatY, iHeightZ);
		}

		/// <summary>
		/// グローブユニット形式の座標から3D形式の座標に変換する
		/// </summary>
		/// <param name="pointLL">グローブユニット形式の座標</param>
		/// <returns>3D形式の座標Point3D構造体</returns>
		public static Point3D CreatePoint3D(PointLL pointLL)
		{
			var sinLon = Math.Sin(pointLL.ILongX * 3.2320912073969064E-09);
			var cosLon = Math.Cos(pointLL.ILongX * 3.2320912073969064E-09);
			var sinLat = Math.Sin(pointLL.ILatY * 3.2320912073969064E-09);
			var cosLat = Math.Cos(pointLL.ILatY * 3.2320912073969064E-09);
			// Coordinates are rounded to int. CreatePointLL sets IHeightZ to 0, and
			// GetGreatCirclePoint normalizes the result, so the base radius does not affect its
			// output.
			var arc = 3.0939723E+8 + pointLL.IHeightZ;
			var arcCosLat = arc * cosLat;
			var x = (int)(Math.Round(arcCosLat * sinLon));
			var z = (int)(Math.Round(arcCosLat * cosLon));
			var y = (int)(Math.Round(arc * sinLat));

			return new Point3D(x, y, z);
		}

		/// <summary>
		/// グローブユニット形式の座標(PointLL)からGeoPointのlatlonに変換する
		/// </summary>
		/// <param name="pointLL">グローブユニット形式の座標</param>
		/// <returns>GeoPointのlatlon</returns>
		public static GeoPoint CreateGeoPoint(PointLL pointLL)
		{
			// Dividing by 5,400,000 reverses the degree weighting of DecimalToGlobeUnits, giving
			// decimal degrees.
			var latitude = pointLL.ILatY * (1.0 / 5400000.0);
			var longitude = pointLL.ILongX * (1.0 / 5400000.0);
			return new GeoPoint(latitude, longitude);
		}

		/// <summary>
		/// グローブユニット形式の座標からウェイポイントを作成する
		/// </summary>
		/// <param name="wpid">ウェイポイントID</param>
		/// <param name="name">ウェイポイント名</param>
		/// <param name="pointLL">グローブユニット形式の座標</param>
		/// <returns>作成したウェイポイント</returns>
		public static WayPoint CreateWayPoint(int wpid, string name, PointLL pointLL)
		{
			return new WayPoint(wpid, name, CreateGeoPoint(pointLL));
		}

		/// <summary>
		/// ベクトルを正規化する
		/// </summary>
		/// <param name="v3d">ベクトル</param>
		/// <returns>正規化したベクトル(長さがごく小さい時はそのまま)</returns>
		public static V3D Normalize(V3D v3d)
		{
			var data = v3d.X * v3d.X + v3d.Y * v3d.Y + v3d.Z * v3d.Z;
			// A squared length below 1e-10 returns an unchanged copy, avoiding division by a
			// near-zero length.
			if (data < 1e-10)
			{
				return new V3D(v3d.X, v3d.Y, v3d.Z);
			}

			data = 1 / Math.Sqrt(data);
			return new V3D(v3d.X * data, v3d.Y * data, v3d.Z * data);
		}
		#endregion		


	}
}
