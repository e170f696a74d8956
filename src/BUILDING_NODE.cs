/*
 * Holds one building's server ID, model name and integer X and Z coordinates, all set together by
 * the constructor.
 */
using UnityEngine;

    public struct BUILDING_NODE
    {
        public int mX;
        public int mZ;
        public int mIDServer;
        public string mstrModelName;
        public BUILDING_NODE( int nIDServer, string strModelName, int x, int z)
	    {
            mIDServer = nIDServer;
            mstrModelName = strModelName;
            mX = x;
            mZ = z;
	    }
    }
