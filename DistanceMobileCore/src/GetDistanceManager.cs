/*
 * Requests sea distances for a list of port names from a remote service and turns the JSON reply
 * into a DistanceList of legs, waypoints and routing points. GetDistance reads the session
 * credentials, then GetDistanceData builds the request, posts it through RequestDistance, parses
 * the reply and builds route drawing data. The finished result is stored in LastResult and
 * MapObjectManager, and a lookup counter kept in the application properties is then raised and
 * saved. Request options come from one shared static GetDistanceOptions instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DistanceMobileCore.Consts;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;
using DistanceMobileCore.Utils;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace DistanceMobileCore
{
    /// <summary>
    /// 거리 조회 설정 매니저
    /// </summary>
    public static class GetDistanceManager
    {
		/// <summary>
		/// 거리 조회 횟수
		/// </summary>
		public static int GetDistanceCount(bool default0 = false)
        {
			// Unboxes the stored value, which CountUp always writes as an int.
			if (Xamarin.Forms.Application.Current.Properties.TryGetValue("distance_count", out object count))
            {
				return (int)count;
            }

			// When no count is stored, the flag picks the return value: 0, or -1 so that callers
			// can tell that no lookup was ever counted.
			if (default0)
            {
				return 0;
            }
			else
            {
				return -1;
            }
        }

		private static async Task CountUp()
		{
			// Passing true makes the first lookup store 1: a missing value gives 0, plus 1.
			Xamarin.Forms.Application.Current.Properties["distance_count"] = GetDistanceManager.GetDistanceCount(true) + 1;
			await Xamarin.Forms.Application.Current.SavePropertiesAsync();
		}
		
		/// <summary>
		/// 거리 조회 결과
		/// </summary>
		public static GetDistanceResult LastResult { get; set; }
		
        /// <summary>
        /// 거리 조회
        /// </summary>
        /// <param name="portRotation">소유권 소속 포트 목록 결과값</param>
        /// <param name="requestPortList">거리 조회를 하겠다는 장소 목록</param>
        public static async Task GetDistance(IList<IPort> portRotation, IList<string> requestPortList, SecaBypassOption secaBypassOption)
        {
			// The user id and session key are read from SessionManager at call time, not cached.
			await GetDistanceData(portRotation, requestPortList, SessionManager.GetUserId(), SessionManager.GetSessionKey(), secaBypassOption);
        }

		private static async Task GetDistanceData(IList<IPort> originPortList, IList<string> requestPortList, string userName, string sessionKey, SecaBypassOption secaBypassOption)
        {
			var result = new GetDistanceResult();

			// Only an empty list is replaced by the names of the origin ports, so an empty request
			// means the whole port list.
			if (requestPortList?.Count == 0)
            {
				requestPortList = originPortList.Select(s => s.Name).ToList();
            }

			JObject resultJo = await RequestDistance(requestPortList, userName, sessionKey, secaBypassOption);
			DistanceList resultList = ParsingJObject(resultJo);

			result.OriginPorts = originPortList;
			result.RequestPorts = requestPortList;
			result.GetDistanceData = resultList;
			// Route drawing uses the original port objects together with the parsed legs.
			result.DistanceRouteData = DistanceRouteDrawManager.DrawDistanceRoute(originPortList, resultList);

			LastResult = result;
			// The same result object is shared with the map layer.
			MapObjectManager.GetDistanceResult = result;

			// The counter is raised only after a request succeeds, because any exception above
			// skips this line.
			await CountUp();
        }

		/// <summary>
		/// 거리조회 이력 데이터를 파싱하여 리스트 형태로 반환한다.
		/// </summary>
		/// <param name="resultData">거리조회 이력 데이터</param>
		private static DistanceList ParsingJObject(JObject resultData)
        {
			DistanceList resultList = new DistanceList();

			resultList.TotalDistance = double.Parse(resultData["TOTAL_DISTANCE"].ToString());
			resultList.TotalSecaDistance = double.Parse(resultData["TOTAL_SECA_DISTANCE"].ToString());

			// Each element of DISTANCE becomes one leg with its from and to ports and its
			// distances.
			JToken[] resultDataArray = resultData["DISTANCE"].ToArray();

			for (int i = 0; i < resultDataArray.Length; i++)
			{
				JToken resultDataRow = resultDataArray[i];
				var distanceData = new DistanceData()
				{
					FromPort = resultDataRow["FROM"].ToString(),
					ToPort = resultDataRow["TO"].ToString(),
					Distance = double.Parse(resultDataRow["DISTANCE"].ToString()),
					SecaDistance = double.Parse(resultDataRow["SECA_DISTANCE"].ToString())
				};

				JToken[] wayPointDataArray = resultDataRow["WAY_POINT"].ToArray();

				for (int j = 0; j < wayPointDataArray.Length; j++)
				{
					JToken wayPointData = wayPointDataArray[j];
					var wayPointPos = new WayPoint
					{
						Name = wayPointData["NAME"].ToString(),
						Latitude = double.Parse(wayPointData["LAT"].ToString()),
						Longitude = double.Parse(wayPointData["LON"].ToString()),
						IsInSeca = bool.Parse(wayPointData["SECA"].ToString())
					};

					// ROUTING_POINT is optional. Each entry is linked to the enclosing waypoint
					// and added to the leg's routing point list before that waypoint is added.
					if (wayPointData["ROUTING_POINT"] != null)
					{
						JToken[] routingPointDataArray = wayPointData["ROUTING_POINT"].ToArray();
						for (int k = 0; k < routingPointDataArray.Length; k++)
						{
							JToken routingPointData = routingPointDataArray[k];
							distanceData.RoutingPointList.Add(new RoutingPoint(wayPointPos, routingPointData["NAME"].ToString(), false));
						}
					}

					distanceData.WayPointList.Add(wayPointPos);
				}

				resultList.Add(distanceData);
			}

			return resultList;
		}

        private static readonly Uri reqUri = new Uri("https://www.distance-service.example/api/1/misc/distance/");

		/// <summary>
		/// 거리 조회 프로토콜 요청
		/// </summary>
		private static async Task<JObject> RequestDistance(IList<string> requestPortList, string userName, string sessionKey, SecaBypassOption secaBypassOption)
		{
			JObject resultData;

			var client = new HttpCommunicator();

			var sendData = MakeDistanceProtocol(requestPortList, userName, sessionKey, secaBypassOption);

			string rawResult = await client.Post(reqUri, sendData);

			// A body that is not valid JSON throws here, before the try block, so it is not turned
			// into an NPRuntimeException.
			resultData = JObject.Parse(rawResult);

			try
			{
				// A 412 reply carries a new key. The key is stored in the session, and the request
				// is sent again with it. The reply to the retry then goes through the status
				// checks below.
				if (int.Parse(resultData["result"].ToString()) == 412)
				{
					string tokenKey = resultData["key"].ToString();

					if (string.IsNullOrWhiteSpace(tokenKey))
					{
						CrashReportManager.SendReport(userName + ": 토큰 발급 거래 에러.");
						throw new NPRuntimeException("거리조회를 실패했습니다.");
					}

					SessionManager.SetUserInfo(SessionManager.GetUserId(), tokenKey);

					resultData = await RequestDistance(requestPortList, userName, tokenKey, secaBypassOption);
				}

				// Any status other than 200 throws with the server's desc text. A 200 reply with
				// an empty DISTANCE array is also rejected.
				if (int.Parse(resultData["result"].ToString()) != 200)
				{
					throw new NPRuntimeException(resultData["desc"].ToString());
				}
				else
				{
					if (!resultData["DISTANCE"].HasValues)
					{
						throw new NPRuntimeException(Messages.Get("AN_UNKNOWN_ERROR"));
					}
				}
			}
			catch (NPRuntimeException e)
			{
				// NPRuntimeException passes through unchanged. Any other failure, such as a
				// missing field or a number that won't parse, becomes a generic
				// NPRuntimeException.
				throw e;
			}
			catch (Exception)
			{
				throw new NPRuntimeException("알위지 않는 에러.");
			}

			return resultData;
		}

		/// <summary>
		/// 거리조회 프로토콜 생성기
		/// </summary>
		/// <param name="requestPortList">조회할 포트 리스트</param>
		/// <param name="userName">유저 ID</param>
		/// <param name="sessionKey">세션 키</param>
		/// <param name="secaBypassOption">세카 선택지</param>
		/// <returns>거리조회 프로토콜</returns>
		private static GetDistanceProtocol MakeDistanceProtocol(IList<string> requestPortList, string userName, string sessionKey, SecaBypassOption secaBypassOption)
        {
			var sendData = new GetDistanceProtocol();

			sendData.SetUserInfo(userName, sessionKey);
			// The anti-piracy and canal flags come from the shared static options, while the SECA
			// choice comes from the caller.
			sendData.SetOptions(GetDistanceOptions.AntiPiracy, secaBypassOption); // set Seca Option
			sendData.SetCanalPass(GetDistanceOptions.SuezCanal, GetDistanceOptions.PanamaCanal, GetDistanceOptions.KielCanal);
			sendData.SetPortList(requestPortList);
			
			return sendData;

		}

		/// <summary>
		/// This single static instance is read by every request, so changing it affects all later
		/// lookups.
		/// </summary>
		public static readonly GetDistanceOptions GetDistanceOptions = new GetDistanceOptions();
	}
}
