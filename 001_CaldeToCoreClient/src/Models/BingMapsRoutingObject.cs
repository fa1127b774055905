/*
 * Holds a Bing Maps REST route response as plain nested classes. resourceSets hold resources, and
 * each resource is one route with its routeLegs and routePath. Each leg lists itineraryItems for
 * its steps and routeSubLegs between waypoints, and routePath.line carries the route's points.
 * Status fields sit at the top level beside the sets. The classes hold no logic and no list is
 * created by default, so each list may be null and code walking the tree has to check every level
 * first.
 */
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class BingMapsRoutingObject
    {
        /// <summary>
        /// Tells whether the key sent with the request was accepted; read it together with
        /// statusCode before relying on resourceSets.
        /// </summary>
        public string authenticationResultCode { get; set; }
        public string brandLogoUri { get; set; }
        public string copyright { get; set; }
        /// <summary>
        /// Routes are found in resourceSets[n].resources, so check both lists for null or empty
        /// before indexing [0].
        /// </summary>
        public List<ResourceSet> resourceSets { get; set; }
        /// <summary>
        /// An HTTP-style code, such as 200 on success, with statusDescription giving its text.
        /// </summary>
        public int statusCode { get; set; }
        public string statusDescription { get; set; }
        public string traceId { get; set; }

        /// <summary>
        /// ActualStart and ActualEnd have the same shape, a type and a coordinates list, but they
        /// are separate classes, so one cannot be assigned where the other is expected.
        /// </summary>
        public class ActualEnd
        {
            public string type { get; set; }
            public List<double> coordinates { get; set; }
        }

        public class ActualStart
        {
            public string type { get; set; }
            public List<double> coordinates { get; set; }
        }

        /// <summary>
        /// Splits a maneuver by road; startPathIndices and endPathIndices are positions among the
        /// route path's points.
        /// </summary>
        public class Detail
        {
            public int compassDegrees { get; set; }
            public List<int> endPathIndices { get; set; }
            public string maneuverType { get; set; }
            public string mode { get; set; }
            public List<string> names { get; set; }
            public string roadType { get; set; }
            public List<int> startPathIndices { get; set; }
            public RoadShieldRequestParameters roadShieldRequestParameters { get; set; }
        }

        public class EndWaypoint
        {
            public string type { get; set; }
            public List<double> coordinates { get; set; }
            public string description { get; set; }
            public bool isVia { get; set; }
            public string locationIdentifier { get; set; }
            public int routePathIndex { get; set; }
        }

        public class Hint
        {
            public string hintType { get; set; }
            public string text { get; set; }
        }

        public class Instruction
        {
            /// <summary>
            /// Typed as object because no shape is fixed for it here, so reading it needs a cast or
            /// a type check.
            /// </summary>
            public object formattedText { get; set; }
            public string maneuverType { get; set; }
            public string text { get; set; }
        }

        public class ItineraryItem
        {
            public string compassDirection { get; set; }
            public List<Detail> details { get; set; }
            public string exit { get; set; }
            public string iconType { get; set; }
            public Instruction instruction { get; set; }
            public ManeuverPoint maneuverPoint { get; set; }
            public string sideOfStreet { get; set; }
            public string tollZone { get; set; }
            public string towardsRoadName { get; set; }
            public string transitTerminus { get; set; }
            /// <summary>
            /// travelDistance is a double and travelDuration an int, in the units the enclosing
            /// Resource names in distanceUnit and durationUnit.
            /// </summary>
            public double travelDistance { get; set; }
            public int travelDuration { get; set; }
            public string travelMode { get; set; }
            public List<Hint> hints { get; set; }
        }

        public class Line
        {
            public string type { get; set; }
            /// <summary>
            /// Each inner list is one point, so a line of n points is n coordinate lists.
            /// </summary>
            public List<List<double>> coordinates { get; set; }
        }

        public class ManeuverPoint
        {
            public string type { get; set; }
            public List<double> coordinates { get; set; }
        }

        public class Resource
        {
            /// <summary>
            /// Named __type after the response key; the lowercase names throughout follow the
            /// response's own keys as they stand.
            /// </summary>
            public string __type { get; set; }
            public List<double> bbox { get; set; }
            public string id { get; set; }
            public string distanceUnit { get; set; }
            public string durationUnit { get; set; }
            public List<RouteLeg> routeLegs { get; set; }
            public RoutePath routePath { get; set; }
            public string trafficCongestion { get; set; }
            public string trafficDataUsed { get; set; }
            public double travelDistance { get; set; }
            public int travelDuration { get; set; }
            /// <summary>
            /// Kept beside travelDuration, so both the plain time and the traffic-based time are
            /// available.
            /// </summary>
            public int travelDurationTraffic { get; set; }
        }

        public class ResourceSet
        {
            public int estimatedTotal { get; set; }
            public List<Resource> resources { get; set; }
        }

        public class RoadShieldRequestParameters
        {
            public int bucket { get; set; }
            public List<Shield> shields { get; set; }
        }

        public class RouteLeg
        {
            public ActualEnd actualEnd { get; set; }
            public ActualStart actualStart { get; set; }
            /// <summary>
            /// Like generalizations in RoutePath, alternateVias is an untyped list of object with
            /// no shape of its own.
            /// </summary>
            public List<object> alternateVias { get; set; }
            public int cost { get; set; }
            public string description { get; set; }
            public List<ItineraryItem> itineraryItems { get; set; }
            public string routeRegion { get; set; }
            /// <summary>
            /// Splits the leg at its waypoints, and each part carries a StartWaypoint and an
            /// EndWaypoint.
            /// </summary>
            public List<RouteSubLeg> routeSubLegs { get; set; }
            public double travelDistance { get; set; }
            public int travelDuration { get; set; }
        }

        public class RoutePath
        {
            public List<object> generalizations { get; set; }
            public Line line { get; set; }
        }

        public class RouteSubLeg
        {
            public EndWaypoint endWaypoint { get; set; }
            public StartWaypoint startWaypoint { get; set; }
            public double travelDistance { get; set; }
            public int travelDuration { get; set; }
        }

        public class Shield
        {
            public List<string> labels { get; set; }
            public int roadShieldType { get; set; }
        }

        public class StartWaypoint
        {
            public string type { get; set; }
            public List<double> coordinates { get; set; }
            public string description { get; set; }
            public bool isVia { get; set; }
            public string locationIdentifier { get; set; }
            /// <summary>
            /// Ties the waypoint to a position among the route path's points.
            /// </summary>
            public int routePathIndex { get; set; }
        }
    }
}
