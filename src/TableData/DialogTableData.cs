/*
 * Parses one dialog layout row from a map of column names to cells into fixed fields: identifiers
 * and text ids, a layout file name, font sizes, and the sizes and positions of the dialog body,
 * title label, info label, title line, yes and no buttons and a fade area. Each column is checked
 * on its own; a missing one logs a warning naming it and leaves the field at its default. A
 * present but non-numeric integer cell makes int.Parse throw and aborts the row. After
 * construction the values are read through properties, and only one of them can be written.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TableData
{
    public class DialogTableData
    {
        /// <summary>
        /// The name doubles as the lookup key in DialogTableDataManager, so every row should carry
        /// one and it should be unique.
        /// </summary>
        private string m_strName;
        private int m_iId;
        /// <summary>
        /// m_iId and m_iDialogId come from separate columns, id and dialog_id, and are stored
        /// independently; nothing here relates them.
        /// </summary>
        private int m_iDialogId;
        private int m_iType;
        /// <summary>
        /// Title and info ids are kept as raw strings and not parsed, so a cell such as 0012 keeps
        /// its leading zeros.
        /// </summary>
        private string m_strTitleId;
        private string m_strInfoId;
        private string m_strDialogFileName;
        /// <summary>
        /// Layout integers: each pair is an X and a Y component read from columns ending in _x and
        /// _y, and each defaults to 0 when its column is missing.
        /// </summary>
        private int m_iInfoFontSize;
        private int m_iTitleFontSize;
        private int m_iDialogSizeX;
        private int m_iDialogSizeY;
        private int m_iTitleLabelSizeX;
        private int m_iTitleLabelSizeY;
        private int m_iInfoSizeX;
        private int m_iInfoSizeY;
        private int m_iTitleLienSizeX;
        private int m_iTitleLienSizeY;
        private int m_iDialogPosX;
        private int m_iDialogPosY;
        private int m_iTitleLabelPosX;
        private int m_iTitleLabelPosY;
        private int m_iInfoLabelPosX;
        private int m_iInfoLabelPosY;
        private int m_iTitleLinePosX;
        private int m_iTitleLinePosY;
        private int m_iYesPosX;
        private int m_iYesPosY;
        private int m_iNoPosX;
        private int m_iNoPosY;
        private int m_iFadePosX;
        private int m_iFadePosY;
        private int m_iFadeSizeX;
        private int m_iFadeSizeY;


        /// <summary>
        /// Runs top to bottom over fixed column names, and no step depends on another. If a parse
        /// throws partway through, the constructor never returns, so no half-built row reaches the
        /// manager.
        /// </summary>
        public DialogTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            if (DicTableData.ContainsKey("name"))
            {
                // A missing name leaves null here, and a null string cannot be used as a
                // Dictionary key when the manager stores the row.
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData name none");
            }
            if (DicTableData.ContainsKey("id"))
            {
                // For example, an id cell of 15 gives 15. An empty cell throws FormatException,
                // and a value beyond int range such as 3000000000 throws OverflowException.
                m_iId = int.Parse(DicTableData["id"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData id none");
            }
            // dialog_id is separate from both id and the name key, and the manager never indexes
            // by it.
            if (DicTableData.ContainsKey("dialog_id"))
            {
                m_iDialogId = int.Parse(DicTableData["dialog_id"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_id none");
            }
            if (DicTableData.ContainsKey("dialog_type"))
            {
                // The type is read from the dialog_type column, not from a column named type, and
                // is stored as a plain integer whose meaning is left to the code that reads iType.
                m_iType = int.Parse(DicTableData["dialog_type"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_type none");
            }
            if (DicTableData.ContainsKey("title_id"))
            {
                // Stored as text, with no check that the id resolves to anything.
                m_strTitleId = DicTableData["title_id"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_id none");
            }
            if (DicTableData.ContainsKey("info_id"))
            {
                m_strInfoId = DicTableData["info_id"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData info_id none");
            }
            if (DicTableData.ContainsKey("dialog_file_name"))
            {
                // Kept exactly as given; no extension or path handling is done here.
                m_strDialogFileName = DicTableData["dialog_file_name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_file_name none");
            }
            if (DicTableData.ContainsKey("info_font_size"))
            {
                // When a font size column is missing the size stays 0, so code using it receives 0
                // rather than a fallback size.
                m_iInfoFontSize = int.Parse(DicTableData["info_font_size"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData info_font_size none");
            }
            if (DicTableData.ContainsKey("title_font_size"))
            {
                m_iTitleFontSize = int.Parse(DicTableData["title_font_size"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_font_size none");
            }
            if (DicTableData.ContainsKey("dialog_size_x"))
            {
                // Dialog size X and Y are read independently, so a row can supply one and miss the
                // other.
                m_iDialogSizeX = int.Parse(DicTableData["dialog_size_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_size_x none");
            }
            if (DicTableData.ContainsKey("dialog_size_y"))
            {
                m_iDialogSizeY = int.Parse(DicTableData["dialog_size_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_size_y none");
            }
            if (DicTableData.ContainsKey("title_label_size_x"))
            {
                m_iTitleLabelSizeX = int.Parse(DicTableData["title_label_size_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_label_size_x none");
            }
            if (DicTableData.ContainsKey("title_label_size_y"))
            {
                m_iTitleLabelSizeY = int.Parse(DicTableData["title_label_size_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_label_size_y none");
            }
            if (DicTableData.ContainsKey("info_size_x"))
            {
                m_iInfoSizeX = int.Parse(DicTableData["info_size_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData info_size_x none");
            }
            if (DicTableData.ContainsKey("info_size_y"))
            {
                m_iInfoSizeY = int.Parse(DicTableData["info_size_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData info_size_y none");
            }
            if (DicTableData.ContainsKey("title_lien_size_x"))
            {
                // The X width is read from the column title_lien_size_x, while the Y value in the
                // next block comes from title_line_size_y. The sheet headers must use exactly
                // these spellings, or the warning fires and the value stays 0.
                m_iTitleLienSizeX = int.Parse(DicTableData["title_lien_size_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_lien_size_x none");
            }
            if (DicTableData.ContainsKey("title_line_size_y"))
            {
                m_iTitleLienSizeY = int.Parse(DicTableData["title_line_size_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_line_size_y none");
            }
            if (DicTableData.ContainsKey("dialog_pos_x"))
            {
                // Positions accept negatives because int.Parse handles a leading minus sign, so a
                // cell of -120 stores -120.
                m_iDialogPosX = int.Parse(DicTableData["dialog_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_pos_x none");
            }
            if (DicTableData.ContainsKey("dialog_pos_y"))
            {
                m_iDialogPosY = int.Parse(DicTableData["dialog_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData dialog_pos_y none");
            }
            if (DicTableData.ContainsKey("title_label_pos_x"))
            {
                m_iTitleLabelPosX = int.Parse(DicTableData["title_label_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_label_pos_x none");
            }
            if (DicTableData.ContainsKey("title_label_pos_y"))
            {
                m_iTitleLabelPosY = int.Parse(DicTableData["title_label_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_label_pos_y none");
            }
            if (DicTableData.ContainsKey("info_label_pos_x"))
            {
                m_iInfoLabelPosX = int.Parse(DicTableData["info_label_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData info_label_pos_x none");
            }
            if (DicTableData.ContainsKey("info_label_pos_y"))
            {
                m_iInfoLabelPosY = int.Parse(DicTableData["info_label_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData info_label_pos_y none");
            }
            if (DicTableData.ContainsKey("title_line_pos_x"))
            {
                m_iTitleLinePosX = int.Parse(DicTableData["title_line_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_line_pos_x none");
            }
            if (DicTableData.ContainsKey("title_line_pos_y"))
            {
                m_iTitleLinePosY = int.Parse(DicTableData["title_line_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData title_line_pos_y none");
            }
            if (DicTableData.ContainsKey("yes_pos_x"))
            {
                // The yes and no button positions are two independent pairs; nothing here checks
                // that they differ.
                m_iYesPosX = int.Parse(DicTableData["yes_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData yes_pos_x none");
            }
            if (DicTableData.ContainsKey("yes_pos_y"))
            {
                m_iYesPosY = int.Parse(DicTableData["yes_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData yes_pos_y none");
            }
            if (DicTableData.ContainsKey("no_pos_x"))
            {
                m_iNoPosX = int.Parse(DicTableData["no_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData no_pos_x none");
            }
            if (DicTableData.ContainsKey("no_pos_y"))
            {
                m_iNoPosY = int.Parse(DicTableData["no_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData no_pos_y none");
            }
            if (DicTableData.ContainsKey("fade_pos_x"))
            {
                m_iFadePosX = int.Parse(DicTableData["fade_pos_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData fade_pos_x none");
            }
            if (DicTableData.ContainsKey("fade_pos_y"))
            {
                m_iFadePosY = int.Parse(DicTableData["fade_pos_y"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData fade_pos_y none");
            }
            if (DicTableData.ContainsKey("fade_size_x"))
            {
                m_iFadeSizeX = int.Parse(DicTableData["fade_size_x"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData fade_size_x none");
            }
            if (DicTableData.ContainsKey("fade_sizey"))
            {
                // The fade height comes from the column fade_sizey, without the underscore used in
                // fade_size_x, and the warning names that same spelling.
                m_iFadeSizeY = int.Parse(DicTableData["fade_sizey"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("DialogTableData fade_sizey none");
            }
        }

        //! 名前
        public string strName
        {
            get { return m_strName; }
        }
        //! ID
        public int iId
        {
            get { return m_iId; }
        }
        //! ダイアログID
        public int iDialogId
        {
            get { return m_iDialogId; }
        }
        //! ダイアログタイプ
        public int iType
        {
            // Returns the raw dialog_type value. A missing column also gives 0, so a stored 0
            // cannot be told apart from an absent type.
            get { return m_iType; }
        }
        //! タイトルID
        public string strTitleId
        {
            get { return m_strTitleId; }
        }
        //! 説明ID
        public string strInfoId
        {
            get { return m_strInfoId; }
        }
        //! ダイアログファイル名
        public string strDialogFileName
        {
            get { return m_strDialogFileName; }
        }
        //! 説明フォントサイズ
        public int iInfoFontSize
        {
            get { return m_iInfoFontSize; }
        }
        //! タイトルフォントサイズ
        public int iTitleFontSize
        {
            get { return m_iTitleFontSize; }
        }
        //! ダイアログサイズX
        public int iDialogSizeX
        {
            get { return m_iDialogSizeX; }
        }
        //! ダイアログサイズY
        public int iDialogSizeY
        {
            get { return m_iDialogSizeY; }
        }
        //! タイトルラベルサイズX
        public int iTitleLabelSizeX
        {
            get { return m_iTitleLabelSizeX; }
        }
        //! タイトルラベルサイズY
        public int iTitleLabelSizeY
        {
            get { return m_iTitleLabelSizeY; }
        }
        //! 説明サイズX
        public int iInfoSizeX
        {
            get { return m_iInfoSizeX; }
        }
        //! 説明サイズY
        public int iInfoSizeY
        {
            // The only writable property. The manager hands out its stored instance, so assigning
            // here changes what every later GetData for the same name returns.
            set { m_iInfoSizeY = value; }
            get { return m_iInfoSizeY; }
        }
        //! タイトル線サイズX
        public int iTitleLienSizeX
        {
            // Backed by the field filled from title_lien_size_x.
            get { return m_iTitleLienSizeX; }
        }
        //! タイトル線サイズY
        public int iTitleLienSizeY
        {
            // Backed by the field filled from title_line_size_y.
            get { return m_iTitleLienSizeY; }
        }
        //! ダイアログ座標X
        public int iDialogPosX
        {
            get { return m_iDialogPosX; }
        }
        //! ダイアログ座標Y
        public int iDialogPosY
        {
            get { return m_iDialogPosY; }
        }
        //! タイトルラベル座標X
        public int iTitleLabelPosX
        {
            get { return m_iTitleLabelPosX; }
        }
        //! タイトルラベル座標Y
        public int iTitleLabelPosY
        {
            get { return m_iTitleLabelPosY; }
        }
        //! 説明座標X
        public int iInfoLabelPosX
        {
            get { return m_iInfoLabelPosX; }
        }
        //! 説明座標Y
        public int iInfoLabelPosY
        {
            get { return m_iInfoLabelPosY; }
        }
        //! タイトル線座標X
        public int iTitleLinePosX
        {
            get { return m_iTitleLinePosX; }
        }
        //! タイトル線座標Y
        public int iTitleLinePosY
        {
            get { return m_iTitleLinePosY; }
        }
        //! 「はい」座標X
        public int iYesPosX
        {
            get { return m_iYesPosX; }
        }
        //! 「はい」座標Y
        public int iYesPosY
        {
            get { return m_iYesPosY; }
        }
        //! 「いいえ」座標X
        public int iNoPosX
        {
            get { return m_iNoPosX; }
        }
        //! 「いいえ」座標Y
        public int iNoPosY
        {
            get { return m_iNoPosY; }
        }
        //! フェード座標X
        public int iFadePosX
        {
            get { return m_iFadePosX; }
        }
        //! フェード座標Y
        public int iFadePosY
        {
            get { return m_iFadePosY; }
        }
        //! フェードサイズX
        public int iFadeSizeX
        {
            get { return m_iFadeSizeX; }
        }
        //! フェードサイズY
        public int iFadeSizeY
        {
            // Backed by the field filled from the fade_sizey column.
            get { return m_iFadeSizeY; }
        }
    }
}
