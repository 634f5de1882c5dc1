/*
 * A list of cubes with lookup methods. Each method walks the list in order and returns the first
 * cube that fits, or null. Cubes can be found by plain id, by a CubeId that adds an optional
 * database caption, or by caption. The caption lookup falls back to each cube's alternative
 * Captions list when no primary Caption matches.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    [ProtoContract]
    public class StarCubes : List<StarCube>
    {
        /// <summary>
        /// Compares CubeId.ID with ordinal, case-sensitive equality and ignores DatabaseCaption, so
        /// the first cube with that id in any database wins.
        /// </summary>
        public StarCube GetCubeByID (string cubeid)
        {
            StarCube cube = null;
            foreach (StarCube cubetest in this)
            {
                if (cubetest.CubeId.ID == cubeid)
                {
                    cube = cubetest;
                    break;
                }
            }
            return cube;
        }

        /// <summary>
        /// Caseinsensitiver Vergleich der Databasecaption. Ist auf einer Seite keine Databasecaption angegeben,
        /// dann zählt nur die ID.
        /// </summary>
        public StarCube GetCubeByCubeId(CubeId cubeidIn)
        {
            StarCube cube = null;
            foreach (StarCube cubetest in this)
            {
                if (cubetest.CubeId.ID == cubeidIn.ID)
                {
                    // Example: a cube with ID "X" and no DatabaseCaption matches an input of ID
                    // "X" with DatabaseCaption "Sales".
                    if (cubetest.CubeId.DatabaseCaption == null || cubeidIn.DatabaseCaption==null)
                    {
                        cube = cubetest;
                        break;
                    }
                    else
                    {
                        // When both captions are set but differ, the scan moves on to later cubes
                        // that share the same ID.
                        if (cubetest.CubeId.DatabaseCaption.ToLower().Equals(cubeidIn.DatabaseCaption.ToLower()))
                        {
                            cube = cubetest;
                            break;
                        }
                    }
                }
            }
            return cube;
        }


        /// <summary>
        /// Two passes. The first matches the primary Caption case-insensitively. A cube found there
        /// wins over any alternative-caption match, even one on an earlier cube. A null or empty
        /// dbIdIn disables the database filter. Otherwise dbIdIn is compared with DatabaseCaption,
        /// ignoring case under the current culture.
        /// </summary>
        public StarCube GetCubeByCaption(string dbIdIn, string captionIn)
        {
            StarCube cube = null;
            foreach (StarCube cubetest in this)
            {
                if (cubetest.Caption.ToUpper() == captionIn.ToUpper())
                {
                    if (string.IsNullOrEmpty(dbIdIn) || dbIdIn.Equals(cubetest.CubeId.DatabaseCaption, StringComparison.CurrentCultureIgnoreCase))
                    {
                        cube = cubetest;
                        break;
                    }
                }
            }
            // The second pass runs only when no primary caption matched. It checks each cube's
            // Captions list under the same database filter.
            if (cube == null)
            {
                foreach (StarCube cubetest in this)
                {
                    if (cubetest.Captions != null)
                    {
                        if (string.IsNullOrEmpty(dbIdIn) || dbIdIn.Equals(cubetest.CubeId.DatabaseCaption, StringComparison.CurrentCultureIgnoreCase))
                        {
                            foreach (string capheck in cubetest.Captions)
                            {
                                if (capheck.ToUpper() == captionIn.ToUpper())
                                {
                                    // Returns at once, at the first alternative caption that
                                    // matches.
                                    return cubetest;
                                }
                            }
                        }
                    }
                }
            }
            return cube;
        }

        /// <summary>
        /// Passing null for the database makes the caption match across all databases.
        /// </summary>
        public StarCube GetCubeByCaption(string captionIn)
        {
            return GetCubeByCaption(null, captionIn);
        }
        
    }

}
