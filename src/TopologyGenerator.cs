/*
 * Builds a random tree of rooms joined by halls. Each new room is attached to a random pending
 * hall. After each room, new halls grow from it until enough are pending for the rooms still to
 * place plus the chosen number of dead ends. Halls still pending at the end stay as dead ends, and
 * generation stops early if no hall is pending.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopologyGenerator : MonoBehaviour {
    public int minRooms;
    public int maxRooms;
    public int minRoomSize;
    public int maxRoomSize;
    public int minHallWidth;
    public int maxHallWidth;
    public int minHallLength;
    public int maxHallLength;
    // Number of halls that may only lead to a dead end
    public int minHallDead;
    public int maxHallDead;

    public Topology Generate() {
        Topology map = new Topology();
        // Integer Random.Range excludes its upper bound, hence the + 1 that makes each max
        // inclusive.
        int roomsToGen = UnityEngine.Random.Range(minRooms, maxRooms + 1);
        List<TopologyHall> pendingHalls = new List<TopologyHall>();	// Halls ready to attach to rooms
        int deadHalls = UnityEngine.Random.Range(minHallDead, maxHallDead + 1);
        while (roomsToGen > 0) {
            int width = UnityEngine.Random.Range(minRoomSize, maxRoomSize + 1);
            int height = UnityEngine.Random.Range(minRoomSize, maxRoomSize + 1);
            TopologyRoom room = null;
            if (pendingHalls.Count == 0) {
                if (map.Rooms.Count == 0) {
                    room = TopologyRoom.GenerateRoom(width, height, null);
                } else {
                    // Bail if no pending halls
                    break;
                }
            } else {
                int hallIndex = UnityEngine.Random.Range(0, pendingHalls.Count);
                TopologyHall hall = pendingHalls[hallIndex];
                pendingHalls.RemoveAt(hallIndex);
                map.Add(hall);
                room = TopologyRoom.GenerateRoom(width, height, hall);
            }
            map.Add(room);
            map.Min = room.Origin;
            map.Max = room.AntiOrigin;
            roomsToGen--;
            float probability = 1.0f;
            int hallshere = 0;
            // Keeps adding while pending halls number fewer than rooms left plus deadHalls; with 3
            // rooms left and 2 dead halls, up to 5 may be pending. Once no rooms remain the random
            // exit below is disabled, so halls are added until deadHalls are pending or the room
            // has no hall space.
            while (roomsToGen > pendingHalls.Count - deadHalls) {
                // Probability starts at 1 and shrinks by 0.7 per attempt, so the first hall is
                // always tried and later ones get less likely; the random stop also needs at least
                // one hall on this room.
                if ((UnityEngine.Random.value > probability) &&
                    hallshere > 0 &&
                    roomsToGen != 0) {
                    break;
                }
                if (!room.HasHallSpace) {
                    break;
                }
                probability *= 0.7f;
                int length = UnityEngine.Random.Range(minHallLength, maxHallLength + 1);
                int hallWidth = UnityEngine.Random.Range(minHallWidth, maxHallWidth + 1);
                TopologyHall hall = room.GenerateHall(length, hallWidth);
                // A null hall adds nothing, and the loop tries again.
                if (hall != null) {
                    pendingHalls.Add(hall);
                    // Both corners go through Min and Max so the box grows on whichever side the
                    // hall extends.
                    map.Min = hall.Origin;
                    map.Max = hall.Origin;
                    map.Min = hall.AntiOrigin;
                    map.Max = hall.AntiOrigin;
                    hallshere++;
                }
            }
        }
        foreach (TopologyHall hall in pendingHalls) {
            map.Add(hall);
        }
        return map;
    }
}
