/*
 * Address book demo derived from NPDisabledFeatureDemo that declares only fields: contacts, their
 * pictures, a scroll view, column width and row height. The row height starts at 150 and the
 * maximum contacts to render at 50.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxelBusters.NativePlugins.Demo
{
    using Utility;
    public class AddressBookDemo : NPDisabledFeatureDemo
    {
        #region Fields

        private float                   m_eachColumnWidth;
        private float                   m_eachRowHeight                     = 150f;
        private AddressBookContact[]    m_contactsInfo;
        private Texture[]               m_contactPictures;
        private int                     m_maxContactsToRender               = 50;
        private GUIScrollView           m_contactsScrollView;

        #endregion
    }
}
