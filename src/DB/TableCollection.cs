/*
 * A List of IDAOTable entries that adds no members of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DB
{
    internal class TableCollection : List<IDAOTable>
    {
    }
}
