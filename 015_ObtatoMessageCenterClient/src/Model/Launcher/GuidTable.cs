/*
 * Builds one shared lookup from product GUID to a ProductInfoItem that holds the product code,
 * generation, category, display name and help-page version codes. The whole map is filled in one
 * pass the first time Instance is read. Every later read returns the same object, so the Table and
 * the items inside it are shared by all callers for the life of the process. Each generation block
 * adds the same product lines in the same order. Only the code digits, the generation and the
 * category suffix change between blocks.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 製品を識別するGUIDのテーブルです。
    /// </summary>
    internal sealed class GuidTable
    {
        #region インスタンス変数

        /// <summary>
        /// インスタンス変数です。
        /// </summary>
        private static GuidTable instance;

        #endregion

        #region 定数
        /// <summary>
        /// Used only inside one-element AdditionalFaqVersionCode arrays, and only on the
        /// accounting-category entries from generation 16 on. Payroll, sales, invoicing and
        /// customer entries never carry it.
        /// </summary>
        private const string DesktopSmartFaqVersionCode = "12000";
        /// <summary>
        /// Every generation from 16 to 25 shares this one code for its first accounting entry. A
        /// lookup by FAQ code therefore cannot tell the generations apart; only the GUID key can.
        /// </summary>
        private const string DesktopKaikeiFaqVersionCode = "12002";
        /// <summary>
        /// The second accounting-category entry of each generation uses this code instead of the
        /// first entry's, although both entries share one category string.
        /// </summary>
        private const string DesktopAoiroFaqVersionCode = "18001";
        /// <summary>
        /// The two payroll entries of a generation share a category but get different FAQ codes.
        /// This one goes to the first entry of each payroll pair.
        /// </summary>
        private const string DesktopPayrollFaqVersionCode = "14002";
        /// <summary>
        /// This code goes to the second entry of each payroll pair.
        /// </summary>
        private const string DesktopKyuyoFaqVersionCode = "19001";
        /// <summary>
        /// This code is shared by the sales entry of every generation from 16 to 25.
        /// </summary>
        private const string DesktopHanbaiFaqVersionCode = "13002";
        /// <summary>
        /// This code is shared by the invoicing entry of every generation from 16 to 25.
        /// </summary>
        private const string DesktopSeikyuFaqVersionCode = "16002";
        /// <summary>
        /// This code is shared by the customer-management entry of every generation from 16 to 25.
        /// </summary>
        private const string DesktopKokyakuFaqVersionCode = "15002";
        #endregion

        #region コンストラクタ

        /// <summary>
        /// プライベートコンストラクタです。
        /// </summary>
        private GuidTable()
        {
            // Guid has value equality and parsing ignores letter case, so the lowercase hex in
            // some GUID strings below still makes ordinary keys. Dictionary.Add throws
            // ArgumentException on a repeated GUID. That exception would escape from the first
            // Instance read, so every GUID in this list must be unique.
            this.Table = new Dictionary<Guid, ProductInfoItem>();

            // 弥生15製品
            this.Table.Add(new Guid("{00C04335-55FD-4608-90BC-8F4DC63FC732}"), new ProductInfoItem(1216, ObtatoGeneration.Obtato15, "Kaikei21", "弥生会計 15", null));
            // Generation-15 entries pass null as the FAQ code and leave out the extra list.
            // Launchers built on them report null for both FAQ properties, so callers must handle
            // null there.
            this.Table.Add(new Guid("{C5431A0C-EF8D-4B07-A0DF-4154F699E888}"), new ProductInfoItem(1210, ObtatoGeneration.Obtato15, "Kaikei21", "やよいの青色申告 15", null));
            // The two payroll entries share the category "Kyuyo18" and differ in the last digit of
            // the code: 3182 % 10 = 2 and 3180 % 10 = 0. LauncherInfo.SetMultipleProductName looks
            // at exactly that last digit when it checks whether a group mixes editions.
            this.Table.Add(new Guid("{A73F7495-EE46-43F1-9F5D-3E72821D2097}"), new ProductInfoItem(3182, ObtatoGeneration.Obtato15, "Kyuyo18", "弥生給与 15", null));
            this.Table.Add(new Guid("{FAD7B640-4197-4E00-905B-4C5D148CCCD4}"), new ProductInfoItem(3180, ObtatoGeneration.Obtato15, "Kyuyo18", "やよいの給与計算 15", null));
            // Sales, invoicing and customer management have one entry per generation. Their codes
            // end in 5, 0 and 1, for example 2185 % 10 = 5.
            this.Table.Add(new Guid("{4B73AC58-31A0-4BF6-908A-6C51A6AC57FD}"), new ProductInfoItem(2185, ObtatoGeneration.Obtato15, "Hanbai18", "弥生販売 15", null));
            this.Table.Add(new Guid("{6DA3F06D-0578-4736-88B4-9058619D5519}"), new ProductInfoItem(5150, ObtatoGeneration.Obtato15, "Seikyu15", "やよいの見積・納品・請求書 15", null));
            // The category suffix here (9) does not follow the generation number (15). Category
            // cannot be computed from the generation, and this table is the only mapping between
            // them.
            this.Table.Add(new Guid("{B55131D0-48BA-4892-8BDB-42BD13AEB407}"), new ProductInfoItem(4091, ObtatoGeneration.Obtato15, "Kokyaku9", "やよいの顧客管理 15", null));

            // 弥生16製品
            this.Table.Add(new Guid("{D9F79542-C150-47FA-A0A5-953C41E57CED}"), new ProductInfoItem(1226, ObtatoGeneration.Obtato16, "Kaikei22", "弥生会計 16", DesktopKaikeiFaqVersionCode, new[]{DesktopSmartFaqVersionCode}));
            // From generation 16 on, each accounting-category entry gets its own new one-element
            // array. Changing one entry's array therefore leaves every other entry's array
            // unchanged.
            this.Table.Add(new Guid("{8A19AF08-489A-4F08-B05B-8D0F17E45F5A}"), new ProductInfoItem(1220, ObtatoGeneration.Obtato16, "Kaikei22", "やよいの青色申告 16", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Payroll entries leave out the last argument, so AdditionalFaqVersionCode stays at
            // its null default. Only the accounting entries carry a non-null extra list.
            this.Table.Add(new Guid("{24CBFD23-09F6-4C28-81EF-7F0CA9282563}"), new ProductInfoItem(3192, ObtatoGeneration.Obtato16, "Kyuyo19", "弥生給与 16", DesktopPayrollFaqVersionCode));
            // Same payroll category as the line above but a different FAQ code. Each generation's
            // two payroll entries are told apart by code and FAQ code, not by category.
            this.Table.Add(new Guid("{3D45BD91-21BD-4244-AAD1-38032666D875}"), new ProductInfoItem(3190, ObtatoGeneration.Obtato16, "Kyuyo19", "やよいの給与計算 16", DesktopKyuyoFaqVersionCode));
            // Sales code grows by 10 per generation: 2185, then 2195 here, then 2205 in the next
            // block.
            this.Table.Add(new Guid("{D602EA7B-1383-48C5-B953-89D4A6A5F9D1}"), new ProductInfoItem(2195, ObtatoGeneration.Obtato16, "Hanbai19", "弥生販売 16", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{EFEB1A6E-B192-4F2D-B422-DEE8BC3C1A86}"), new ProductInfoItem(5160, ObtatoGeneration.Obtato16, "Seikyu16", "やよいの見積・納品・請求書 16", DesktopSeikyuFaqVersionCode));
            // Customer-management category advances by one per generation (Kokyaku9 to Kokyaku10),
            // while the code grows by 10 (4091 to 4101).
            this.Table.Add(new Guid("{E1368B33-0DA2-4460-A8B3-BAF2D8AB53FC}"), new ProductInfoItem(4101, ObtatoGeneration.Obtato16, "Kokyaku10", "やよいの顧客管理 16", DesktopKokyakuFaqVersionCode));

            // 弥生17製品
            this.Table.Add(new Guid("{6440473F-7AA5-4B3A-A03B-9C6ACEEDE30B}"), new ProductInfoItem(1236, ObtatoGeneration.Obtato17, "Kaikei23", "弥生会計 17", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{8602F7D1-F739-4CD9-BE6F-C5FAACFBEC4B}"), new ProductInfoItem(1230, ObtatoGeneration.Obtato17, "Kaikei23", "やよいの青色申告 17", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // The lowercase hex in this GUID string gives the same kind of Guid key as uppercase
            // would, because parsing ignores case.
            this.Table.Add(new Guid("{5E48D68F-31DD-4f04-808F-CBB51763C02D}"), new ProductInfoItem(3202, ObtatoGeneration.Obtato17, "Kyuyo20", "弥生給与 17", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{344559D9-E754-46c6-800D-4BF7359E3E6A}"), new ProductInfoItem(3200, ObtatoGeneration.Obtato17, "Kyuyo20", "やよいの給与計算 17", DesktopKyuyoFaqVersionCode));
            // Invoicing codes follow the same rule, for example 5160 + 10 = 5170, and each
            // category suffix matches the generation number.
            this.Table.Add(new Guid("{5A9CD3E2-A37D-45FB-93C9-4E07232ADD44}"), new ProductInfoItem(2205, ObtatoGeneration.Obtato17, "Hanbai20", "弥生販売 17", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{604533F5-8AFC-4121-A2FE-463C1D9F6B2F}"), new ProductInfoItem(5170, ObtatoGeneration.Obtato17, "Seikyu17", "やよいの見積・納品・請求書 17", DesktopSeikyuFaqVersionCode));
            this.Table.Add(new Guid("{73D2C7EC-81A7-4F17-B5D1-345D1330A45E}"), new ProductInfoItem(4111, ObtatoGeneration.Obtato17, "Kokyaku11", "やよいの顧客管理 17", DesktopKokyakuFaqVersionCode));

            // 弥生18製品
            this.Table.Add(new Guid("{006E67D0-6E82-4F85-BE5D-428C89C85112}"), new ProductInfoItem(1246, ObtatoGeneration.Obtato18, "Kaikei24", "弥生会計 18", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // The second accounting entry keeps last digit 0 in every block: 1240 % 10 = 0, while
            // its partner 1246 % 10 = 6.
            this.Table.Add(new Guid("{7B86CFB4-5983-476A-89C6-98D0A24FF15E}"), new ProductInfoItem(1240, ObtatoGeneration.Obtato18, "Kaikei24", "やよいの青色申告 18", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Payroll codes keep the pair ending in 2 and 0: 3212 and 3210 for this generation.
            this.Table.Add(new Guid("{1CE324DD-5F02-432D-B5A2-5EFA1E057B6A}"), new ProductInfoItem(3212, ObtatoGeneration.Obtato18, "Kyuyo21", "弥生給与 18", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{63632E28-E206-4670-BF57-CFD5816BB7A5}"), new ProductInfoItem(3210, ObtatoGeneration.Obtato18, "Kyuyo21", "やよいの給与計算 18", DesktopKyuyoFaqVersionCode));
            this.Table.Add(new Guid("{B606E52C-3A7B-4681-974A-ACC7D0BBECAE}"), new ProductInfoItem(2215, ObtatoGeneration.Obtato18, "Hanbai21", "弥生販売 18", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{E8F72CED-2CEF-4060-8B70-091A14E27AE7}"), new ProductInfoItem(5180, ObtatoGeneration.Obtato18, "Seikyu18", "やよいの見積・納品・請求書 18", DesktopSeikyuFaqVersionCode));
            // Customer code 4121 ends in 1 like every other customer-management entry.
            this.Table.Add(new Guid("{6A522D63-C5DD-4F40-AFB1-6A3200EC683D}"), new ProductInfoItem(4121, ObtatoGeneration.Obtato18, "Kokyaku12", "やよいの顧客管理 18", DesktopKokyakuFaqVersionCode));


            // 弥生19製品
            this.Table.Add(new Guid("{0B85E730-9E8E-4838-8E27-E7D07AF3C9E9}"), new ProductInfoItem(1256, ObtatoGeneration.Obtato19, "Kaikei25", "弥生会計 19", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // The accounting pair for generation 19 shares category "Kaikei25". The category
            // suffix stays six above the generation number from generation 16 on (16 to Kaikei22,
            // 19 to Kaikei25).
            this.Table.Add(new Guid("{67CD55B9-601A-406E-B88F-8348CD8A7A9A}"), new ProductInfoItem(1250, ObtatoGeneration.Obtato19, "Kaikei25", "やよいの青色申告 19", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{DC06536C-AE4E-4797-B8D8-840E2B406689}"), new ProductInfoItem(3222, ObtatoGeneration.Obtato19, "Kyuyo22", "弥生給与 19", DesktopPayrollFaqVersionCode));
            // The second payroll entry of generation 19, code 3220, still ends in 0.
            this.Table.Add(new Guid("{1430534F-4626-42A6-BA10-46B0EAE53E34}"), new ProductInfoItem(3220, ObtatoGeneration.Obtato19, "Kyuyo22", "やよいの給与計算 19", DesktopKyuyoFaqVersionCode));
            this.Table.Add(new Guid("{B9677B49-0FEC-4D84-A33F-F31A3F820EE4}"), new ProductInfoItem(2225, ObtatoGeneration.Obtato19, "Hanbai22", "弥生販売 19", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{A93682E1-5069-40A0-A3DF-4CADD217473A}"), new ProductInfoItem(5190, ObtatoGeneration.Obtato19, "Seikyu19", "やよいの見積・納品・請求書 19", DesktopSeikyuFaqVersionCode));
            // Customer code 4131 continues the +10 step from 4121.
            this.Table.Add(new Guid("{1178B80F-74B0-43E5-82B4-3E559B9D9B5F}"), new ProductInfoItem(4131, ObtatoGeneration.Obtato19, "Kokyaku13", "やよいの顧客管理 19", DesktopKokyakuFaqVersionCode));

            // 弥生20製品
            this.Table.Add(new Guid("{BA9DD902-01F4-4897-A810-CCA763DCA850}"), new ProductInfoItem(1266, ObtatoGeneration.Obtato20, "Kaikei26", "弥生会計 20", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Accounting code 1260 ends in 0, the same last digit as the second accounting entry
            // in every other generation.
            this.Table.Add(new Guid("{9E6E52FA-C3FE-44C9-930C-8471DD7EB1A6}"), new ProductInfoItem(1260, ObtatoGeneration.Obtato20, "Kaikei26", "やよいの青色申告 20", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{5975626E-ECDC-40ED-809B-CAFDCED52CA3}"), new ProductInfoItem(3232, ObtatoGeneration.Obtato20, "Kyuyo23", "弥生給与 20", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{9052E1B8-66C8-443D-A4A0-48D32218BA58}"), new ProductInfoItem(3230, ObtatoGeneration.Obtato20, "Kyuyo23", "やよいの給与計算 20", DesktopKyuyoFaqVersionCode));
            // Sales code 2235 keeps last digit 5, so a sales entry never matches the payroll or
            // accounting edition digits.
            this.Table.Add(new Guid("{B5869C62-8D76-49BF-8056-B4EA673B509B}"), new ProductInfoItem(2235, ObtatoGeneration.Obtato20, "Hanbai23", "弥生販売 20", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{A670FF00-9D2E-4F3F-9899-80532A75472C}"), new ProductInfoItem(5200, ObtatoGeneration.Obtato20, "Seikyu20", "やよいの見積・納品・請求書 20", DesktopSeikyuFaqVersionCode));
            this.Table.Add(new Guid("{461A5FFB-2888-4B86-B68C-2EC5860535EF}"), new ProductInfoItem(4141, ObtatoGeneration.Obtato20, "Kokyaku14", "やよいの顧客管理 20", DesktopKokyakuFaqVersionCode));

            // 弥生21製品
            this.Table.Add(new Guid("{356A45C4-F44E-4881-A6B2-CE22CE5E9383}"), new ProductInfoItem(1276, ObtatoGeneration.Obtato21, "Kaikei27", "弥生会計 21", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // The accounting pair for generation 21 again differs only by last digit: 1276 and
            // 1270.
            this.Table.Add(new Guid("{5A31A18F-4E74-4350-8FF5-FC05D6C2BB0C}"), new ProductInfoItem(1270, ObtatoGeneration.Obtato21, "Kaikei27", "やよいの青色申告 21", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{8CDCFC08-A9D5-4E05-BBCA-B6F56287390E}"), new ProductInfoItem(3242, ObtatoGeneration.Obtato21, "Kyuyo24", "弥生給与 21", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{76762A3B-C5A3-4C8A-ADA7-188AF2906F6C}"), new ProductInfoItem(3240, ObtatoGeneration.Obtato21, "Kyuyo24", "やよいの給与計算 21", DesktopKyuyoFaqVersionCode));
            // Sales category "Hanbai24" is three above generation 21, the same offset used by
            // payroll (Kyuyo24).
            this.Table.Add(new Guid("{DBDC1C81-FFB1-4ACE-8B0E-2168AC8A65FA}"), new ProductInfoItem(2245, ObtatoGeneration.Obtato21, "Hanbai24", "弥生販売 21", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{1BFAC5F5-9E9F-4B9D-A2DB-B56A6B49DB32}"), new ProductInfoItem(5210, ObtatoGeneration.Obtato21, "Seikyu21", "やよいの見積・納品・請求書 21", DesktopSeikyuFaqVersionCode));
            this.Table.Add(new Guid("{2777C1A9-4940-4A81-921B-B86216775519}"), new ProductInfoItem(4151, ObtatoGeneration.Obtato21, "Kokyaku15", "やよいの顧客管理 21", DesktopKokyakuFaqVersionCode));

            // 弥生22製品
            this.Table.Add(new Guid("{8164FDB1-D2DB-43C3-9AAB-667E147B8B05}"), new ProductInfoItem(1286, ObtatoGeneration.Obtato22, "Kaikei28", "弥生会計 22", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Generation 22 accounting pair: 1286 and 1280, category "Kaikei28".
            this.Table.Add(new Guid("{FBC8CA0D-9DA3-4F0A-9881-4D69A0C73453}"), new ProductInfoItem(1280, ObtatoGeneration.Obtato22, "Kaikei28", "やよいの青色申告 22", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{B77F8E7A-5A13-4E4B-B035-69CEB92A7651}"), new ProductInfoItem(3252, ObtatoGeneration.Obtato22, "Kyuyo25", "弥生給与 22", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{6814483F-24A0-48A9-9BF9-50AAE55431CB}"), new ProductInfoItem(3250, ObtatoGeneration.Obtato22, "Kyuyo25", "やよいの給与計算 22", DesktopKyuyoFaqVersionCode));
            this.Table.Add(new Guid("{6C816BEA-5717-40B3-828F-FBCC084E0D76}"), new ProductInfoItem(2255, ObtatoGeneration.Obtato22, "Hanbai25", "弥生販売 22", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{FCDFC33C-595E-47A2-95DA-91E9D21FAA92}"), new ProductInfoItem(5220, ObtatoGeneration.Obtato22, "Seikyu22", "やよいの見積・納品・請求書 22", DesktopSeikyuFaqVersionCode));
            // Customer-management category "Kokyaku16" pairs with generation 22.
            this.Table.Add(new Guid("{42A8DBF7-A3A4-40F7-B045-520FD8E411ED}"), new ProductInfoItem(4161, ObtatoGeneration.Obtato22, "Kokyaku16", "やよいの顧客管理 22", DesktopKokyakuFaqVersionCode));

            // 弥生23製品
            this.Table.Add(new Guid("{C887B885-6952-4404-A65C-1ACA9A4E1082}"), new ProductInfoItem(1296, ObtatoGeneration.Obtato23, "Kaikei29", "弥生会計 23", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Generation 23 accounting pair: 1296 and 1290. The step from 1286 is again +10.
            this.Table.Add(new Guid("{0B80F310-1337-457D-B7BE-2C38845F665D}"), new ProductInfoItem(1290, ObtatoGeneration.Obtato23, "Kaikei29", "やよいの青色申告 23", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{40B6C1C3-625A-4CE6-ABC4-ACBCB05AAC9B}"), new ProductInfoItem(3262, ObtatoGeneration.Obtato23, "Kyuyo26", "弥生給与 23", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{10560E5A-F49A-435A-B321-C4F287C419D2}"), new ProductInfoItem(3260, ObtatoGeneration.Obtato23, "Kyuyo26", "やよいの給与計算 23", DesktopKyuyoFaqVersionCode));
            this.Table.Add(new Guid("{CE8FA472-F9E8-40D1-B051-6254056402F9}"), new ProductInfoItem(2265, ObtatoGeneration.Obtato23, "Hanbai26", "弥生販売 23", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{9334ACBF-C4D7-4F68-829A-4999C2D5A22F}"), new ProductInfoItem(5230, ObtatoGeneration.Obtato23, "Seikyu23", "やよいの見積・納品・請求書 23", DesktopSeikyuFaqVersionCode));
            // Customer code 4171 for generation 23.
            this.Table.Add(new Guid("{0364306D-2DDE-4513-82BA-F64974F38FB0}"), new ProductInfoItem(4171, ObtatoGeneration.Obtato23, "Kokyaku17", "やよいの顧客管理 23", DesktopKokyakuFaqVersionCode));

            // 弥生24製品
            this.Table.Add(new Guid("{9F058DA6-6A8F-462A-AF00-4741D06910C8}"), new ProductInfoItem(1306, ObtatoGeneration.Obtato24, "Kaikei30", "弥生会計 24", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Generation 24 accounting pair: 1306 and 1300. The code passes 1300 with no change to
            // the pattern.
            this.Table.Add(new Guid("{73C36B3F-6D2C-4D98-943A-D3F1846ADC23}"), new ProductInfoItem(1300, ObtatoGeneration.Obtato24, "Kaikei30", "やよいの青色申告 24", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{C8B0CBFC-F81C-4E04-838F-D9C6302530DE}"), new ProductInfoItem(3272, ObtatoGeneration.Obtato24, "Kyuyo27", "弥生給与 24", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{D116309E-9EB5-4E78-87FE-58F274F07752}"), new ProductInfoItem(3270, ObtatoGeneration.Obtato24, "Kyuyo27", "やよいの給与計算 24", DesktopKyuyoFaqVersionCode));
            this.Table.Add(new Guid("{8F15402E-53C7-4F4E-AC3E-B5CC516B7F14}"), new ProductInfoItem(2275, ObtatoGeneration.Obtato24, "Hanbai27", "弥生販売 24", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{B2012B0F-04CA-481F-9D44-21ACAAA2F1F8}"), new ProductInfoItem(5240, ObtatoGeneration.Obtato24, "Seikyu24", "やよいの見積・納品・請求書 24", DesktopSeikyuFaqVersionCode));
            // Customer code 4181 and category "Kokyaku18" for generation 24.
            this.Table.Add(new Guid("{28233C2F-089B-4BBC-9C38-3461A3F13B1A}"), new ProductInfoItem(4181, ObtatoGeneration.Obtato24, "Kokyaku18", "やよいの顧客管理 24", DesktopKokyakuFaqVersionCode));

            // 弥生25製品
            this.Table.Add(new Guid("{632D389B-46F6-45C8-8F7E-30EC1AAEA4C1}"), new ProductInfoItem(1316, ObtatoGeneration.Obtato25, "Kaikei31", "弥生会計 25", DesktopKaikeiFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            // Generation 25 is the last block. Its accounting pair is 1316 and 1310, with the same
            // two FAQ codes and the same extra array content as generation 16.
            this.Table.Add(new Guid("{BDB6BC7D-102D-4ECB-BF96-4774597997AE}"), new ProductInfoItem(1310, ObtatoGeneration.Obtato25, "Kaikei31", "やよいの青色申告 25", DesktopAoiroFaqVersionCode, new[] { DesktopSmartFaqVersionCode }));
            this.Table.Add(new Guid("{89089695-C1DD-4D5A-A140-B8A1EA018FB2}"), new ProductInfoItem(3282, ObtatoGeneration.Obtato25, "Kyuyo28", "弥生給与 25", DesktopPayrollFaqVersionCode));
            this.Table.Add(new Guid("{D783895E-C35F-4A11-8A46-78D9630C60F1}"), new ProductInfoItem(3280, ObtatoGeneration.Obtato25, "Kyuyo28", "やよいの給与計算 25", DesktopKyuyoFaqVersionCode));
            this.Table.Add(new Guid("{98A7C2B9-93FF-43D4-BCE9-33754145188F}"), new ProductInfoItem(2285, ObtatoGeneration.Obtato25, "Hanbai28", "弥生販売 25", DesktopHanbaiFaqVersionCode));
            this.Table.Add(new Guid("{F80D2ECA-D125-4E64-A334-B9BF491C32E8}"), new ProductInfoItem(5250, ObtatoGeneration.Obtato25, "Seikyu25", "やよいの見積・納品・請求書 25", DesktopSeikyuFaqVersionCode));
            // Customer code 4191 closes the generation-25 block. The entry after it uses
            // ObtatoGeneration.None, category "Common" and a null FAQ code.
            this.Table.Add(new Guid("{025B2E27-8C9A-46E0-9B94-9975867F44D0}"), new ProductInfoItem(4191, ObtatoGeneration.Obtato25, "Kokyaku19", "やよいの顧客管理 25", DesktopKokyakuFaqVersionCode));

            // その他
            this.Table.Add(new Guid("{99849D56-BAA5-4C00-ACD9-38E9D1FBE4B6}"), new ProductInfoItem(9009, ObtatoGeneration.None, "Common", "一括バックアップツール", null));
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 製品を識別するGUIDのテーブルを取得します。
        /// </summary>
        public static GuidTable Instance
        {
            // Builds the table lazily. No Table entries exist until the first read of Instance.
            get
            {
                // If the constructor throws, for example on a duplicate GUID, instance stays null.
                // Every later read then tries to build the table again and throws again.
                if (instance == null)
                {
                    // The constructor fills the whole map before the assignment, so a successful
                    // read never returns a partly filled table.
                    instance = new GuidTable();
                }

                // All callers get this same object. A change made through a ProductInfoItem setter
                // on an item taken from Table is seen by every later lookup.
                return instance;
            }
        }

        /// <summary>
        /// GUIDのテーブルを取得します。
        /// </summary>
        public Dictionary<Guid, ProductInfoItem> Table { get; private set; }

        #endregion
    }
}
