/*
 * Wraps a SqlParameter in a serializable object whose DbType, Direction, ParameterName, Size and
 * Value properties each read and write straight through to the wrapped instance. The inner
 * SqlParameter is hidden from XML serialization, so an XML copy carries only those five forwarded
 * properties. On deserialization they are set onto the fresh SqlParameter that the parameterless
 * constructor creates.
 */
#region Using Directives

using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

#endregion

namespace FuncLib
{
    [Serializable]
    public class FLibSQLParameter
    {
        private SqlParameter m_param;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and this one also gives the
        /// forwarding properties a target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibSQLParameter()
        {
            m_param = new SqlParameter();
        }

        /// <summary>
        /// The given instance is stored as is, so changes made through this wrapper show on it. A
        /// null argument leaves every forwarding property with nothing to dereference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibSQLParameter(SqlParameter param)
        {
            SqlParam = param;
        }

        /// <summary>
        /// Marked XmlIgnore so that XML output comes from the forwarding properties below instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public SqlParameter SqlParam
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_param;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_param = value;
            }
        }

        public DbType DbType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlParam.DbType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SqlParam.DbType = value;
            }
        }

        public ParameterDirection Direction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlParam.Direction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SqlParam.Direction = value;
            }
        }

        public string ParameterName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlParam.ParameterName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SqlParam.ParameterName = value;
            }
        }

        public int Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlParam.Size;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SqlParam.Size = value;
            }
        }

        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SqlParam.Value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SqlParam.Value = value;
            }
        }
    }
}
