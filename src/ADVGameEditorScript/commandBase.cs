/*
 * Stores one script command as a fixed array of fourteen boxed values. COMMAND_INDEX names each
 * slot, and many names share a number, so what a slot holds depends on the command's Type string.
 * CommandBase offers typed getters over the array for every command kind, and the subclasses add
 * properties that read and write the same slots under names that fit one kind. SetObjects, which
 * every object[] constructor calls, copies incoming values in. It then rewrites the STATUS slot,
 * and for most subclasses the WAIT slot, into an enum and a bool so later unboxing casts find the
 * type they expect. Getters unbox with direct casts, so a slot left null or holding another type
 * throws, except where a null check or Convert supplies a default.
 */
using System;

namespace ADVGameEditorScript
{
    /// <summary>
    /// コマンドの配列インデックス指定に使う
    /// </summary>
    public class CommandBase
    {
        /// <summary>
        /// Slot indices into _object. The first block names slots 0 to 13 generically, and every
        /// grouped name below reuses one of those numbers. For example, MESSAGE, STYLE and PARAM_05
        /// are all 5, so casting any of them to int picks the same slot, and only the command's
        /// type tells which meaning applies.
        /// </summary>
        public enum COMMAND_INDEX : int
        {
            STATUS = 0,
            TYPE = 1,
            ACTION = 2,
            NAME = 3,
            WAIT = 4,
            PARAM_05 = 5,
            PARAM_06 = 6,
            PARAM_07 = 7,
            PARAM_08 = 8,
            PARAM_09 = 9,
            PARAM_10 = 10,
            PARAM_11 = 11,
            PARAM_12 = 12,
            PARAM_13 = 13,

            //メッセージ（CommandType）
            MESSAGE = 5,
            MESSAGE_SPEED = 6,

            //表示系（CommandAction）
            ACTION_TIME = 6,
            ACTION_POWER = 7,

            //キャラクタ（CommandType）
            STYLE = 5,
            POS_X = 8,
            POS_Y = 9,

            //BGM
            BGM_LOOP = 8,

            LABEL = 8,

            //ボイス
            VOICE_ID = 6,

            //ボタン
            YES_CHAPTER = 7,
            YES_SCENE = 8,
            YES_LABEL = 9,
            NO_CHAPTER = 10,
            NO_SCENE = 11,
            NO_LABEL = 12,

            //エフェクト
            LAYER = 10,

            //ボイス
            VOICE_CHAPTER = 7,
            VOICE_SCENE = 8,
            VOICE_LABEL = 9,

            //分岐
            BRANCH_MSG = 6,
            BRANCH_CHAPTER = 7,
            BRANCH_SCENE = 8,
            BRANCH_LABEL = 9,
            BRANCH_PARA_NAME = 10,
            BRANCH_PARA_NUM = 11,

            //条件
            TERMS_PARA_NAME = 7,
            TERMS_MORE_FOLLOW = 8,
            TERMS_PARA_NUM = 9,
            TERMS_CHAPTER = 10,
            TERMS_SCENE = 11,
            TERMS_LABEL = 12,

            //顔キャラ動作選択
            SELECT_CHARA_NAME = 6,
            SELECT_CHARA_CHAPTER = 7,
            SELECT_CHARA_SCENE = 8,
            SELECT_CHARA_LABEL = 9,
            SELECT_CHARA_PARA_NAME = 10,
            SELECT_CHARA_PARA_NUM = 11,
            SELECT_CHARA_INFO = 12,

            //章開始時のコマンド
            CHAPTER_START_CHAPTER_NUM = 6,
            CHAPTER_START_TITLE = 7,
            CHAPTER_START_WAIT_TIME = 8,

            //ラベルジャンプコマンド
            LABEL_JUMP_CHAPTER = 6,
            LABEL_JUMP_SCENE = 7,
            LABEL_JUMP_LABEL = 8,

            //パラメータコマンド
            PARAMETERS_NAME = 6,
            PARAMETERS_NUM = 7,
        };

        /// <summary>
        /// Every index in COMMAND_INDEX lies between 0 and 13, the highest being PARAM_13, so the
        /// array needs fourteen elements. Adding an index of 14 or more means raising this value as
        /// well.
        /// </summary>
        public const int COMMAND_OBJECT_MAX = 14;       //コマンドオブジェクト要素の最大数（COMMAND_INDEX enum列挙分よりも大きくする事）

        /// <summary>
        /// Starts at -1, and none of these classes change it.
        /// </summary>
        public int ID = -1;                                               //内部管理用ID
        /// <summary>
        /// Each instance gets its own array of COMMAND_OBJECT_MAX null slots. The parameterless
        /// constructors leave all of them null, so the unboxing getters throw until values are
        /// written.
        /// </summary>
        public object[] _object = new object[COMMAND_OBJECT_MAX];        //パラメータ格納用



        /// <summary>
        /// These values are kept in slot 0. SetObjects turns a double read from saved data into one
        /// of them, so 2.0 becomes COMMENT.
        /// </summary>
        public enum COMMAND_STATUS
        {
            ENABLE = 0,             //有効
            DISABLE = 1,            //無効
            COMMENT = 2,            //コメント
        };


        /// <summary>
        /// Goes through SetObjects, so the status and wait slots are already normalized before a
        /// derived constructor body runs.
        /// </summary>
        public CommandBase(object[] objs)
        {
            SetObjects(objs);
        }

        public CommandBase()
        {
        }

        /// <summary>
        /// A null slot reads as ENABLE. Any other value must be a boxed COMMAND_STATUS, which
        /// SetObjects guarantees but a direct write to _object[0] may not.
        /// </summary>
        public CommandBase.COMMAND_STATUS Status
        {
            get { return _object[0] == null ? COMMAND_STATUS.ENABLE : (COMMAND_STATUS)_object[0]; }
            set { _object[0] = value; }
        }

        // String型でゲット、値がなかった場合はnull
        /// <summary>
        /// コマンドのタイプ
        /// </summary>
        public string Type
        {
            // The null check only short-cuts the read; a non-string value in slot 1 still fails
            // the cast.
            get { return _object[1] == null ? null : (string)_object[1]; }
            set { _object[1] = value; }
        }

        /// <summary>
        ///  コマンド名（キャラクター名等）
        /// </summary>
        public string Name
        {
            get { return _object[3] == null ? null : (string)_object[3]; }
            set { _object[3] = value; }
        }

        /// <summary>
        /// コマンドのアクション内容
        /// </summary>
        public string Action
        {
            get { return _object[2] == null ? null : (string)_object[2]; }
            set { _object[2] = value; }
        }
        /// <summary>
        /// コマンド全般の待つ判定
        /// </summary>
        public bool Wait
        {
            // Null and false both read as false, so an unset command never waits. A non-bool value
            // in slot 4 throws on the unboxing cast.
            get { return _object[4] == null || !(bool)(_object[4]) ? false : true; }
            set { _object[4] = value; }
        }

        /// <summary>
        /// Actionの時間
        /// </summary>
        public double ActionTime
        {
            // Slot 6 is the ACTION_TIME slot. Null gives 0, and any stored value must be a boxed
            // double, so an int written directly here would throw.
            get { return _object[6] == null ? 0 : (double)_object[6]; }
            set { _object[6] = value; }
        }

        /// <summary>
        /// Actionの力
        /// </summary>
        public double ActionPower
        {
            get { return _object[7] == null ? 0.0 : (double)_object[7]; }
            set { _object[7] = value; }
        }


        /// <summary>
        /// Compares the Type slot with a fixed type name using string equality. A null Type gives
        /// false, and a non-string value throws at the cast. The other IsType methods work the same
        /// way with their own names.
        /// </summary>
        public bool IsTypeMessage()
        {
            return ((string)(_object[(int)COMMAND_INDEX.TYPE]) == "メッセージ") ? true : false;
        }

        public bool IsTypeBackGround()
        {
            return ((string)(_object[(int)COMMAND_INDEX.TYPE]) == "背景") ? true : false;
        }

        public bool IsTypeCharacter()
        {
            return ((string)(_object[(int)COMMAND_INDEX.TYPE]) == "キャラクタ") ? true : false;
        }

        public bool IsTypeMsgBoard()
        {
            return ((string)(_object[(int)COMMAND_INDEX.TYPE]) == "メッセージボード") ? true : false;
        }

        public bool IsTypeStill()
        {
            return ((string)(_object[(int)COMMAND_INDEX.TYPE]) == "スチル") ? true : false;
        }


        public bool IsTypeCommentOut()
        {
            return ((string)(_object[(int)COMMAND_INDEX.TYPE]) == "コメントアウト") ? true : false;
        }

        /// <summary>
        /// Only ENABLE counts: DISABLE and COMMENT both give false. A null status slot reads as
        /// ENABLE through Status.
        /// </summary>
        public bool IsEnable()
        {
            return (Status != COMMAND_STATUS.ENABLE) ? false : true;
        }

        /// <summary>
        /// True for a null or empty Type. It reads through the Type property, so a non-string slot
        /// still throws.
        /// </summary>
        public bool IsTypeNullOrEmpty()
        {
            return string.IsNullOrEmpty(Type);
        }

        //待つ判定
        public bool GetWait()
        {
            // Unlike Wait, this unboxes with no null check. SetObjects leaves a bool here for
            // every command class except CommandBranch, CommandEffect and CommandOther. On a
            // command built with the parameterless constructor the slot is null, and the call
            // throws.
            return (bool)(_object[(int)COMMAND_INDEX.WAIT]);
        }

        public string GetMessageText()
        {
            // Reads slot 5 under its message meaning; GetStyleName reads the same slot for
            // character commands.
            return (string)(_object[(int)COMMAND_INDEX.MESSAGE]);
        }

        public string GetMessageName()
        {
            // GetMessageName, GetBGName, GetCharaName and GetName all read slot 3. They differ
            // only in which command type the caller holds.
            return (string)(_object[(int)COMMAND_INDEX.NAME]);
        }


        public string GetBGName()
        {
            return (string)(_object[(int)COMMAND_INDEX.NAME]);
        }

        public string GetCharaName()
        {
            return (string)(_object[(int)COMMAND_INDEX.NAME]);
        }

        public string GetStyleName()
        {
            return (string)(_object[(int)COMMAND_INDEX.MESSAGE]);
        }

        public string GetName()
        {
            return (string)(_object[(int)COMMAND_INDEX.NAME]);
        }

        //
        //メッセージ速度
        //
        public float GetMessageSpeed()
        {
            // The value in slot 6 is converted to float whether it was boxed as float or double.
            return Convert.ToSingle(_object[(int)COMMAND_INDEX.MESSAGE_SPEED]);
        }


        public double GetActionTime()
        {
            // Null gives 0 instead of throwing; a non-null value must be a boxed double.
            if (_object[(int)COMMAND_INDEX.ACTION_TIME] != null)
            {
                return (double)(_object[(int)COMMAND_INDEX.ACTION_TIME]);
            }
            return 0;
        }


        public double GetActionPower()
        {
            // There is no null check, so slot 7 must hold a boxed double or the call throws.
            return (double)(_object[(int)COMMAND_INDEX.ACTION_POWER]);
        }



        public double GetPosX()
        {
            // A missing position falls back to 0 rather than throwing.
            if (_object[(int)COMMAND_INDEX.POS_X] != null)
            {
                // A boxed int stored through Posx is read as well as a double.
                return Convert.ToDouble(_object[(int)COMMAND_INDEX.POS_X]);
            }
            return 0;
        }

        public double GetPosY()
        {
            if (_object[(int)COMMAND_INDEX.POS_Y] != null)
            {
                return Convert.ToDouble(_object[(int)COMMAND_INDEX.POS_Y]);
            }
            return 0;
        }





        //BGMループ
        public bool GetBgmLoop()
        {
            // A missing loop flag reads as true, so BGM loops unless slot 8 explicitly holds
            // false.
            if (_object[(int)COMMAND_INDEX.BGM_LOOP] != null)
            {
                return (bool)(_object[(int)COMMAND_INDEX.BGM_LOOP]);
            }
            return true;
        }


        //ラベル
        public string GetLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.LABEL]);
        }



        //ボイスID
        public double GetVoiceId()
        {
            // Reads slot 6 through MESSAGE_SPEED, which has the same number as VOICE_ID, and
            // unboxes it as a double.
            return (double)(_object[(int)COMMAND_INDEX.MESSAGE_SPEED]);
        }

        //ボタンはい章数（シーン番号）
        public double GetYesChapter()
        {
            // The chapter and scene getters in this and the following groups unbox straight from
            // double, so a slot holding an int or left null throws. The label getters simply
            // return null for a null slot.
            return (double)(_object[(int)COMMAND_INDEX.YES_CHAPTER]);
        }

        //ボタンはいシーン番号（ラベル順の並び番号）
        public double GetYesScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.YES_SCENE]);
        }

        //ボタンはいラベル名
        public string GetYesLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.YES_LABEL]);
        }

        //ボタンいいえ章数（シーン番号）
        public double GetNoChapter()
        {
            return (double)(_object[(int)COMMAND_INDEX.NO_CHAPTER]);
        }

        //ボタンいいえシーン番号（ラベル順の並び番号）
        public double GetNoScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.NO_SCENE]);
        }

        //ボタンいいえラベル名
        public string GetNoLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.NO_LABEL]);
        }



        //エフェクトレイヤー（表示順番のレイヤーを指定する値）
        public double GetLayer()
        {
            // Unlike most numeric getters this one converts, so a boxed int written through
            // CommandCharacter.Layer reads correctly, and a null slot gives 0.
            return Convert.ToDouble(_object[(int)COMMAND_INDEX.LAYER]);
        }


        //ボイス開始スクリプト章数（シーン番号）
        public double GetVoiceChapter()
        {
            return (double)(_object[(int)COMMAND_INDEX.VOICE_CHAPTER]);
        }

        //ボイス開始スクリプトシーン番号（ラベル順の並び番号）
        public double GetVoiceScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.VOICE_SCENE]);
        }

        //ボイス開始スクリプトラベル
        public string GetVoiceLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.VOICE_LABEL]);
        }



        //分岐の表示メッセージ
        public string GetBranchMsg()
        {
            // The branch group uses slots 6 to 11. The terms, select-character, chapter-start and
            // label-jump groups reuse the same indices under other names, so each getter only
            // makes sense on a command of its own type.
            return (string)(_object[(int)COMMAND_INDEX.BRANCH_MSG]);
        }

        //分岐先 章数（シーン番号）
        public double GetBranchChapter()
        {
            return (double)(_object[(int)COMMAND_INDEX.BRANCH_CHAPTER]);
        }

        //分岐先 シーン番号（ラベル順の並び番号）
        public double GetBranchScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.BRANCH_SCENE]);
        }

        //分岐先 ラベル名
        public string GetBranchLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.BRANCH_LABEL]);
        }

        //パラメータ名
        public string GetBranchParamName()
        {
            return (string)(_object[(int)COMMAND_INDEX.BRANCH_PARA_NAME]);
        }

        //パラメータ値
        public double GetBranchParamNum()
        {
            return (double)(_object[(int)COMMAND_INDEX.BRANCH_PARA_NUM]);
        }

        //比較するパラメータ
        public string GetTermsParaName()
        {
            return (string)(_object[(int)COMMAND_INDEX.TERMS_PARA_NAME]);
        }

        //続けて呼び出すか
        public string GetTermsMoreFollow()
        {
            // Returned as the raw string in slot 8; no conversion to bool happens here.
            return (string)(_object[(int)COMMAND_INDEX.TERMS_MORE_FOLLOW]);
        }

        //比較するパラメータ値
        public double GetTermsParaNum()
        {
            return (double)(_object[(int)COMMAND_INDEX.TERMS_PARA_NUM]);
        }

        //分岐先 章数（シーン番号）
        public double GetTermsChapter()
        {
            return (double)(_object[(int)COMMAND_INDEX.TERMS_CHAPTER]);
        }

        //分岐先 シーン番号（ラベル順の並び番号）
        public double GetTermsScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.TERMS_SCENE]);
        }

        //分岐先 ラベル名
        public string GetTermsLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.TERMS_LABEL]);
        }



        //表情キャラ名
        public string GetSelectCharaName()
        {
            // Slot 6 cast to string. The same slot is a double in the chapter-start and label-jump
            // groups, so calling this on the wrong command type throws.
            return (string)(_object[(int)COMMAND_INDEX.SELECT_CHARA_NAME]);
        }

        //動作 章数（シーン番号）
        public double GetSelectCharaChapter()
        {
            return (double)(_object[(int)COMMAND_INDEX.SELECT_CHARA_CHAPTER]);
        }

        //動作 シーン番号（ラベル順の並び番号）
        public double GetSelectCharaScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.SELECT_CHARA_SCENE]);
        }

        //動作 ラベル名
        public string GetSelectCharaLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.SELECT_CHARA_LABEL]);
        }

        //パラメータ名
        public string GetSelectCharaParaName()
        {
            return (string)(_object[(int)COMMAND_INDEX.SELECT_CHARA_PARA_NAME]);
        }

        //パラメータ値
        public double GetSelectCharaParaNum()
        {
            return (double)(_object[(int)COMMAND_INDEX.SELECT_CHARA_PARA_NUM]);
        }

        //情報値
        public string GetSelectCharaInfo()
        {
            return (string)(_object[(int)COMMAND_INDEX.SELECT_CHARA_INFO]);
        }


        //章開始
        public double GetChapterStartNum()
        {
            // Slot 6 unboxed as a double, so a chapter number stored as an int would throw.
            return (double)(_object[(int)COMMAND_INDEX.CHAPTER_START_CHAPTER_NUM]);
        }

        //章開始タイトル文字列
        public string GetChapterStartTitle()
        {
            return (string)(_object[(int)COMMAND_INDEX.CHAPTER_START_TITLE]);
        }

        //章開始表示ウェイト時間
        public double GetChapterStartWaitTime()
        {
            return (double)(_object[(int)COMMAND_INDEX.CHAPTER_START_WAIT_TIME]);
        }





        //ラベルジャンプ先 章数（シーン番号）
        public double GetLabelJumpChapter()
        {
            // Slot 6 is also BRANCH_MSG and CHAPTER_START_CHAPTER_NUM. Reading it as a double
            // works only when the command actually stored a double there.
            return (double)(_object[(int)COMMAND_INDEX.LABEL_JUMP_CHAPTER]);
        }

        //ラベルジャンプ先 シーン番号（ラベル順の並び番号）
        public double GetLabelJumpScene()
        {
            return (double)(_object[(int)COMMAND_INDEX.LABEL_JUMP_SCENE]);
        }

        //ラベルジャンプ先 ラベル名
        public string GetLabelJumpLabel()
        {
            return (string)(_object[(int)COMMAND_INDEX.LABEL_JUMP_LABEL]);
        }



        //パラメータ名
        public string GetParametersName()
        {
            return (string)(_object[(int)COMMAND_INDEX.PARAMETERS_NAME]);
        }


        //パラメータ数
        public double GetParametersNum()
        {
            return (double)(_object[(int)COMMAND_INDEX.PARAMETERS_NUM]);
        }





        /// <summary>
        /// コマンドのオブジェクト数を取得する
        /// </summary>
        /// <returns></returns>
        public int GetObjectNum()
        {
            // Returns the array length, which is COMMAND_OBJECT_MAX unless _object has been
            // reassigned.
            return _object.GetLength(0);
        }

        /// <summary>
        /// コマンドのオブジェクトを取得する
        /// </summary>
        /// <param name="tIndex">対象のオブジェクトIndex</param>
        /// <returns></returns>
        public object GetObject(int tIndex)
        {
            // No check beyond the array's own, so an index outside 0 to 13 throws
            // IndexOutOfRangeException.
            return _object[tIndex];
        }

        /// <summary>
        /// コマンドのオブジェクト群を取得する
        /// </summary>
        /// <returns></returns>
        public object[] GetObjects()
        {
            // Returns the live array, not a copy. Writes by the caller change this command
            // directly and bypass the normalization in SetObjects.
            return _object;
        }

        /// <summary>
        /// コマンドのオブジェクトを設定する
        /// </summary>
        /// <param name="tObjs">設定するオブジェクト群</param>
        public void SetObjects(object[] tObjs)
        {
            // Copies element by element. A shorter source leaves the remaining slots with their
            // earlier values, a source longer than fourteen throws once i reaches 14, and a null
            // array throws immediately.
            for (int i = 0; i < tObjs.GetLength(0); i++)
            {
                _object[i] = tObjs[i];
            }
            //CommandStatusはdouble型バグ対策　及び　nullが入った際にコメントアウトになる障害を引き起こすので有効としておく
            if (_object[(int)COMMAND_INDEX.STATUS] == null)
            {
                // A missing status becomes ENABLE, matching what Status returns for null.
                _object[(int)COMMAND_INDEX.STATUS] = COMMAND_STATUS.ENABLE;
            }
            else
            {
                object value = _object[(int)COMMAND_INDEX.STATUS];
                COMMAND_STATUS get_status = COMMAND_STATUS.ENABLE;
                // Status values from saved data can arrive as a double; for example, 1.0 is cast
                // to DISABLE. Any other type is unboxed as COMMAND_STATUS directly, so a boxed
                // string would throw here.
                if (value.GetType() == typeof(double))
                {
                    double status = (double)value;
                    get_status = (COMMAND_STATUS)status;
                }
                else
                {
                    get_status = (COMMAND_STATUS)value;
                }

                // Writing the enum back lets Status unbox slot 0 later without a type check.
                _object[(int)COMMAND_INDEX.STATUS] = get_status;
            }

            // Branch, effect and other commands keep a value of their own in the WAIT slot (the
            // second choice's text, the X position, the action level), which stays as given.
            if (this is CommandBranch || this is CommandEffect || this is CommandOther)
            {
                // The check uses the runtime type, so it already sees the subclass when SetObjects
                // runs from the base constructor.
                return;
            }

            //Waitはdouble型バグ対策
            if (_object[(int)COMMAND_INDEX.WAIT] == null)
            {
                // A null WAIT becomes false, so GetWait and the FadeFlg properties can always
                // unbox a bool afterwards.
                _object[(int)COMMAND_INDEX.WAIT] = false;
            }
            else
            {
                object value = _object[(int)COMMAND_INDEX.WAIT];
                // A numeric WAIT value becomes true unless it is zero. Any other non-bool value
                // becomes true. Only a real bool keeps its value.
                if (value is double || value is float || value is long || value is int)
                {
                    _object[(int)COMMAND_INDEX.WAIT] = Convert.ToDouble(value) != 0.0;
                }
                else if (value.GetType() != typeof(bool))
                {
                    // A string such as "false" also ends up true here, since only its type is
                    // checked.
                    _object[(int)COMMAND_INDEX.WAIT] = true;
                }
            }
        }

        /// <summary>
        /// コマンドのオブジェクトを設定する
        /// </summary>
        /// <param name="tBase">コピー元のコマンド</param>
        public void SetObjects(CommandBase tBase)
        {
            // Copies the source's slot references and normalizes them again. Whether WAIT is
            // skipped follows this object's class, not the class of tBase, and the two arrays
            // remain separate objects.
            SetObjects(tBase._object);
        }
    }



    //メッセージコマンドオブジェクト
    public class CommandMessage : CommandBase
    {
        public CommandMessage(object[] objs)
            : base(objs)
        {
        }

        public CommandMessage()
            : base()
        {
        }

        /// <summary>
        /// Uses the same slot 3 as GetMessageName; the cast returns null for an empty slot.
        /// </summary>
        public string CharacterName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }
        public string Message
        {
            get { return (string)_object[(int)COMMAND_INDEX.MESSAGE]; }
            set { _object[(int)COMMAND_INDEX.MESSAGE] = value; }
        }

        public double MessageSpeed
        {
            // Null reads as 0.0. A stored float would throw here, while GetMessageSpeed converts
            // it instead.
            get { return _object[(int)COMMAND_INDEX.MESSAGE_SPEED] == null ? 0.0 : (double)_object[(int)COMMAND_INDEX.MESSAGE_SPEED]; }
            set { _object[(int)COMMAND_INDEX.MESSAGE_SPEED] = value; }
        }
    };


    //背景コマンドオブジェクト
    public class CommandBG : CommandBase
    {
        public CommandBG(object[] objs) : base(objs)
        {
        }

        public CommandBG() : base()
        {
        }

        public string BGName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }

        }
        public bool FadeFlg
        {
            // Reads the WAIT slot, which SetObjects fills with a bool for this class. It still
            // throws if the command came from the parameterless constructor and slot 4 was never
            // set.
            get { return (bool)_object[(int)COMMAND_INDEX.WAIT]; }
            set { _object[(int)COMMAND_INDEX.WAIT] = value; }
        }
        //背景アニメーションレベル
        public int ActionLevel
        {
            // Unboxes an int from slot 5, so a double loaded from saved data throws; the setter
            // stores a boxed int.
            get { return (int)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }

        public float QuakeSize
        {
            // Needs exactly a boxed float, so a double in slot 6 throws, unlike
            // CommandCharacter.QuakeSize, which converts.
            get { return (float)_object[(int)COMMAND_INDEX.PARAM_06]; }
            set { _object[(int)COMMAND_INDEX.PARAM_06] = value; }
        }
    }




    //キャラクターコマンドオブジェクト
    public class CommandCharacter : CommandBase
    {
        public CommandCharacter(object[] objs)
            : base(objs)
        {
        }
        public CommandCharacter()
            : base()
        {
        }

        public string CharacterName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }

        public string StyleName
        {
            // Keeps the style name as text in slot 5; GetStyleName reads it through the MESSAGE
            // index, which has the same number.
            get { return (string)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }

        public int ActionLevel
        {
            // Reads slot 5 as an int, the same slot StyleName uses, so which of the two properties
            // is valid depends on what was stored there.
            get { return (int)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }

        public float QuakeSize
        {
            // Converts the numeric value in slot 6 to float, whatever numeric type was stored.
            get { return Convert.ToSingle(_object[(int)COMMAND_INDEX.PARAM_06]); }
            set { _object[(int)COMMAND_INDEX.PARAM_06] = value; }
        }

        public int Posx
        {
            // Posx, Posy and Layer use the slots that GetPosX, GetPosY and GetLayer read.
            get { return (int)_object[(int)COMMAND_INDEX.POS_X]; }
            set { _object[(int)COMMAND_INDEX.POS_X] = value; }
        }

        public int Posy
        {
            // Unboxes an int, so a double left in slot 9 from loaded data throws here, while
            // GetPosY would convert it.
            get { return (int)_object[(int)COMMAND_INDEX.POS_Y]; }
            set { _object[(int)COMMAND_INDEX.POS_Y] = value; }
        }

        public int Layer
        {
            // Uses the same int unboxing; GetLayer converts and also accepts this value.
            get { return (int)_object[(int)COMMAND_INDEX.LAYER]; }
            set { _object[(int)COMMAND_INDEX.LAYER] = value; }
        }
    };



    //メッセージボードコマンドオブジェクト
    public class CommandMsgBoard : CommandBase
    {
        public CommandMsgBoard(object[] objs)
            : base(objs)
        {
        }
        public CommandMsgBoard()
            : base()
        {
        }

        public string BoardName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }
    }


    //スチルコマンドオブジェクト
    public class CommandStill : CommandBase
    {
        public CommandStill(object[] objs) : base(objs)
        {
        }

        public CommandStill() : base()
        {
        }

        public string StillName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }

        //X座標
        public int PositionX
        {
            // The value is read as double and truncated toward zero, so 12.9 gives 12. A boxed int
            // stored by the setter is read back as well.
            get { return (int)Convert.ToDouble(_object[(int)COMMAND_INDEX.POS_X]); }
            set { _object[(int)COMMAND_INDEX.POS_X] = value; }
        }
        //Y座標
        public int PositionY
        {
            get { return (int)Convert.ToDouble(_object[(int)COMMAND_INDEX.POS_Y]); }
            set { _object[(int)COMMAND_INDEX.POS_Y] = value; }
        }
    }



    //BGMコマンドオブジェクト
    public class CommandBGM : CommandBase
    {
        public CommandBGM(object[] objs)
            : base(objs)
        {
        }
        public CommandBGM()
            : base()
        {
        }

        public string ResourceName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }

        public bool FadeFlg
        {
            // Slot 4 holds a bool after SetObjects for this class, so this cast matches what
            // normalization produces.
            get { return (bool)_object[(int)COMMAND_INDEX.WAIT]; }
            set { _object[(int)COMMAND_INDEX.WAIT] = value; }
        }
        public int ActionLevel
        {
            get { return (int)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }
        public bool LoopFlg
        {
            // The loop flag is kept in slot 8, the same slot GetBgmLoop reads.
            get { return (bool)_object[(int)COMMAND_INDEX.BGM_LOOP]; }
            set { _object[(int)COMMAND_INDEX.BGM_LOOP] = value; }
        }
    };




    //SEコマンドオブジェクト
    public class CommandSE : CommandBase
    {
        public CommandSE(object[] objs)
            : base(objs)
        {
        }
        public CommandSE()
            : base()
        {
        }

        public string ResourceName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }

        public bool FadeFlg
        {
            get { return (bool)_object[(int)COMMAND_INDEX.WAIT]; }
            set { _object[(int)COMMAND_INDEX.WAIT] = value; }
        }
        public int ActionLevel
        {
            get { return (int)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }
        public bool LoopFlg
        {
            // SE keeps its loop flag in slot 6 as a bool, not in slot 8 as CommandBGM and
            // GetBgmLoop do.
            get { return (bool)_object[(int)COMMAND_INDEX.PARAM_06]; }
            set { _object[(int)COMMAND_INDEX.PARAM_06] = value; }
        }
    };


    //ボイスコマンドオブジェクト
    public class CommandVoice : CommandBase
    {
        public CommandVoice(object[] objs)
            : base(objs)
        {
        }
        public CommandVoice()
            : base()
        {
        }

        public string ResourceName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }

        public bool FadeFlg
        {
            get { return (bool)_object[(int)COMMAND_INDEX.WAIT]; }
            set { _object[(int)COMMAND_INDEX.WAIT] = value; }
        }
        public int ActionLevel
        {
            get { return (int)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }
        public bool LoopFlg
        {
            // Like CommandSE, the voice loop flag lives in slot 6.
            get { return (bool)_object[(int)COMMAND_INDEX.PARAM_06]; }
            set { _object[(int)COMMAND_INDEX.PARAM_06] = value; }
        }
    };



    //エフェクトコマンドオブジェクト
    public class CommandEffect : CommandBase
    {
        public CommandEffect(object[] objs)
            : base(objs)
        {
        }
        public CommandEffect()
            : base()
        {
        }


        public string ResourceName
        {
            // The effect resource name lives in the ACTION slot, not in NAME as for the other
            // resource commands.
            get { return (string)_object[(int)COMMAND_INDEX.ACTION]; }
            set { _object[(int)COMMAND_INDEX.ACTION] = value; }
        }



        public int Posx
        {
            // Slot 4 is the WAIT slot, which SetObjects leaves as given for an effect command.
            get { return (int)_object[(int)COMMAND_INDEX.WAIT]; }
            set { _object[(int)COMMAND_INDEX.WAIT] = value; }
        }

        public int Posy
        {
            // Slot 5 read as an int, next to Posx in slot 4.
            get { return (int)_object[(int)COMMAND_INDEX.PARAM_05]; }
            set { _object[(int)COMMAND_INDEX.PARAM_05] = value; }
        }
    };





    //ムービーコマンドオブジェクト
    public class CommandMovie : CommandBase
    {
        public CommandMovie(object[] objs)
            : base(objs)
        {
        }
        public CommandMovie()
            : base()
        {
        }

        public string ResourceName
        {
            get { return (string)_object[(int)COMMAND_INDEX.NAME]; }
            set { _object[(int)COMMAND_INDEX.NAME] = value; }
        }
    };


    //分岐コマンド
    public class CommandBranch : CommandBase
    {
        public CommandBranch(object[] objs)
            : base(objs)
        {
        }
        public CommandBranch()
            : base()
        {
        }

        /// <summary>
        /// Six choices, each a text and label pair in consecutive slots from 2 to 13. Choice n uses
        /// slots 2n and 2n+1; for example, choice 3 uses slots 6 and 7.
        /// </summary>
        public string Branch01_String    { get { return (string)_object[(int)COMMAND_INDEX.ACTION]; }    set { _object[(int)COMMAND_INDEX.ACTION] = value; } }
        public string Branch01_Label     { get { return (string)_object[(int)COMMAND_INDEX.NAME]; }      set { _object[(int)COMMAND_INDEX.NAME] = value; } }

        /// <summary>
        /// Slot 4 is also the WAIT slot, which SetObjects leaves as given for a branch command.
        /// </summary>
        public string Branch02_String    { get { return (string)_object[(int)COMMAND_INDEX.WAIT]; }      set { _object[(int)COMMAND_INDEX.WAIT] = value; } }
        public string Branch02_Label     { get { return (string)_object[(int)COMMAND_INDEX.PARAM_05]; }  set { _object[(int)COMMAND_INDEX.PARAM_05] = value; } }

        public string Branch03_String    { get { return (string)_object[(int)COMMAND_INDEX.PARAM_06]; }  set { _object[(int)COMMAND_INDEX.PARAM_06] = value; } }
        public string Branch03_Label     { get { return (string)_object[(int)COMMAND_INDEX.PARAM_07]; }  set { _object[(int)COMMAND_INDEX.PARAM_07] = value; } }

        public string Branch04_String    { get { return (string)_object[(int)COMMAND_INDEX.PARAM_08]; }  set { _object[(int)COMMAND_INDEX.PARAM_08] = value; } }
        public string Branch04_Label     { get { return (string)_object[(int)COMMAND_INDEX.PARAM_09]; }  set { _object[(int)COMMAND_INDEX.PARAM_09] = value; } }

        public string Branch05_String    { get { return (string)_object[(int)COMMAND_INDEX.PARAM_10]; }  set { _object[(int)COMMAND_INDEX.PARAM_10] = value; } }
        public string Branch05_Label     { get { return (string)_object[(int)COMMAND_INDEX.PARAM_11]; }  set { _object[(int)COMMAND_INDEX.PARAM_11] = value; } }

        public string Branch06_String    { get { return (string)_object[(int)COMMAND_INDEX.PARAM_12]; }  set { _object[(int)COMMAND_INDEX.PARAM_12] = value; } }
        public string Branch06_Label     { get { return (string)_object[(int)COMMAND_INDEX.PARAM_13]; }  set { _object[(int)COMMAND_INDEX.PARAM_13] = value; } }
    }


    /// <summary>
    /// その他のコマンドオブジェクト
    /// </summary>
    public class CommandOther : CommandBase
    {
        /// <summary>
        /// LabelName, CharacterName and ResourceName all use slot 2, and SceneName and ParamValue
        /// both use slot 3, so which property applies depends on the command's Type. ActionLevel
        /// reads slot 4, which SetObjects leaves as given for this class.
        /// </summary>
        public CommandOther(object[] objs)
            : base(objs)
        {
        }
        public CommandOther()
            : base()
        {
        }

        //LABEL定義
        public string LabelName     { get { return (string)_object[(int)COMMAND_INDEX.ACTION]; }   set { _object[(int)COMMAND_INDEX.ACTION] = value; } }

        //SCENE定義
        public string SceneName     { get { return (string)_object[(int)COMMAND_INDEX.NAME]; }     set { _object[(int)COMMAND_INDEX.NAME] = value; } }
        
        //キャラクタ表情切り替え定義
        public string CharacterName { get { return (string)_object[(int)COMMAND_INDEX.ACTION]; }   set { _object[(int)COMMAND_INDEX.ACTION] = value; } }

        //パラメータ値
        public int ParamValue       { get { return (int)_object[(int)COMMAND_INDEX.NAME]; }        set { _object[(int)COMMAND_INDEX.NAME] = value; } }
        
        //リソース指定
        public string ResourceName  { get { return (string)_object[(int)COMMAND_INDEX.ACTION]; }   set { _object[(int)COMMAND_INDEX.ACTION] = value; } }

        //アニメーションレベル値
        public int ActionLevel      { get { return (int)_object[(int)COMMAND_INDEX.WAIT]; }        set { _object[(int)COMMAND_INDEX.WAIT] = value; } }

    }

}
