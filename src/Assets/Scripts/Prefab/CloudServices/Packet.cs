using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

// What co-op play sends through Photon: a monster's state, kept by its MonsterView, and the RPC argument that makes a player.
public static class Packet
{
    [Serializable]
    public class Monster
    {
        public int ID;
        public float VelocityX, VelocityY, X, Y;
        public int TargetPlayerID;
        public Dictionary<int, float> TakenDamage = new Dictionary<int, float>();

        public void AddTakenDamage(int player, float damage)
        {
            float taken;
            TakenDamage.TryGetValue(player, out taken);
            TakenDamage[player] = taken + damage;
        }
    }

    public class CreatePlayer
    {
        public int Class, Species, Weapon, Pet, Level;

        static CreatePlayer()
        {
            PhotonPeer.RegisterType(typeof(CreatePlayer), (byte)'P', serialize, deserialize);
        }

        static byte[] serialize(object obj)
        {
            var p = (CreatePlayer)obj;
            var bytes = new byte[20];
            Buffer.BlockCopy(new[] { p.Class, p.Species, p.Weapon, p.Pet, p.Level }, 0, bytes, 0, 20);
            return bytes;
        }

        static object deserialize(byte[] bytes)
        {
            var v = new int[5];
            Buffer.BlockCopy(bytes, 0, v, 0, 20);
            return new CreatePlayer { Class = v[0], Species = v[1], Weapon = v[2], Pet = v[3], Level = v[4] };
        }
    }
}
