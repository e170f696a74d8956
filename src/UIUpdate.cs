/*
 * Drives the update screen. Awake starts a login if none is in progress, caches child widgets,
 * spins the loading circle and publishes the instance. Each FixedUpdate, while the object is
 * active and the game is in UPDATE_STATE, it reads the update process's status and progress and
 * copies them onto the slider, the percentage label and the package counter. ActiveUpdateAtlas and
 * ClearAtlas load and release the texture of the screen's own atlas. OnLiveSupport starts a
 * coroutine that opens the live-chat page once login finishes, or falls back to a URL stored by
 * OnSaveLiveSupport if the login takes too long.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUpdate : MonoBehaviour
{

    public const string TIP_CONNECT = "Connecting...";
    public const string TIP_UPDATE = "Loading...";
    public const string TIP_LOADING = "Loading...";


	/// <summary>
	/// Set in Awake, so Instance() returns null before this component has woken.
	/// </summary>
	public static UIUpdate s_Instance = null;
	
	public UISlider		m_ObjSlider;
	public UILabel		m_Label_Title;
	public UILabel		m_Label_Desc;
    public UILabel      m_Label_Progress;
    public UILabel      m_Label_Num;

    private UISprite    m_fgSprite;
    private UISprite    m_sliderbgSprite;
    private UISprite    m_ObjLogo;
    private GameObject mObjAniCircle;
    private GameObject mObjSubWnd;

    private UIAtlas     m_atlasUpdate;

    /// <summary>
    /// Zero means the count has not been read yet. GeneratorTip fills it from the progresstipnum
    /// message, and a parsed zero leaves it to be read again on the next call.
    /// </summary>
    private int         mTipNum = 0;
    private bool        mbOpenUrl = false;

    /// <summary>
    /// Starts at -1 so the first random pick can never count as a repeat.
    /// </summary>
    private int         mLastTipIndex = -1;

    /// <summary>
    /// Passed to mTipTimer only in Awake, so changing it afterwards does not affect the running
    /// timer.
    /// </summary>
    public float        TIP_CHECKTIME = 3.0f;
    private CTimer      mTipTimer = new CTimer();

    private string mPreString = "一 乙二 十 丁 厂 七 卜 人 入 八 九 几 儿 了 力 乃 刀又三 于 干 亏 士 工 土 才 寸 下 大 丈 与 万 上 小" +
                                "口 巾 山 千 乞 川 亿 个 勺 久 凡 及 夕 丸 么 广亡 门 义 之 尸 弓 己 已 子 卫 也 女 飞 刃 习 叉马 乡丰 王 井 开 夫 天 无 元 专 云 扎 艺 木 五 支 厅不 太 犬 区 历 尤 友 匹 车 巨 牙 屯 比 互 切 瓦止 少 日 中 冈 贝 内 水 见 午 牛 手 毛 气 升 长仁 什 片 仆 化 仇 币 仍 仅 斤 爪 反 介 父 从 今凶 分 乏 公 仓 月 氏 勿 欠 风 丹 匀 乌 凤 勾 文六 方 火 为 斗 忆 订 计 户 认 心 尺 引 丑 巴 孔队 办 以 允 予 劝 双 书 幻玉 刊 示 末 未 击 打 巧 正 扑 扒 功 扔 去 甘 世古 节 本 术 可 丙 左 厉 右 石 布 龙 平 灭 轧 东卡 北 占 业 旧 帅 归 且 旦 目 叶 甲 申 叮 电 号田 由 史 只 央 兄 叼 叫 另 叨 叹 四 生 失 禾 丘付 仗 代 仙 们 仪 白 仔 他 斥 瓜 乎 丛 令 用 甩印 乐 句 匆 册 犯 外 处 冬 鸟 务 包 饥 主 市 立闪 兰 半 汁 汇 头 汉 宁 穴 它 讨 写 让 礼 训 必议 讯 记 永 司 尼 民 出 辽 奶 奴 加 召 皮 边 发孕 圣 对 台 矛 纠 母 幼 丝式 刑 动 扛 寺 吉 扣 考 托 老 执 巩 圾 扩 扫 地扬 场 耳 共 芒 亚 芝 朽 朴 机 权 过 臣 再 协 西压 厌 在 有 百 存 而 页 匠 夸 夺 灰 达 列 死 成夹 轨 邪 划 迈 毕 至 此 贞 师 尘 尖 劣 光 当 早吐 吓 虫 曲 团 同 吊 吃 因 吸 吗 屿 帆 岁 回 岂刚 则 肉 网 年 朱 先 丢 舌 竹 迁 乔 伟 传 乒 乓休 伍 伏 优 伐 延 件 任 伤 价 份 华 仰 仿 伙 伪自 血 向 似 后 行 舟 全 会 杀 合 兆 企 众 爷 伞创 肌 朵 杂 危 旬 旨 负 各 名 多 争 色 壮 冲 冰庄 庆 亦 刘 齐 交 次 衣 产 决 充 妄 闭 问 闯 羊并 关 米 灯 州 汗 污 江 池 汤 忙 兴 宇 守 宅 字安 讲 军 许 论 农 讽 设 访 寻 那 迅 尽 导 异 孙阵 阳 收 阶 阴 防 奸 如 妇 好 她 妈 戏 羽 观 欢买 红 纤 级 约 纪 驰 巡寿 弄 麦 形 进 戒 吞 远 违 运 扶 抚 坛 技 坏 扰 拒 找 批 扯 址 走 抄 坝 贡 攻 赤 折 抓 扮 抢 孝均 抛 投 坟 抗 坑 坊 抖 护 壳 志 扭 块 声 把 报却 劫 芽 花 芹 芬 苍 芳 严 芦 劳 克 苏 杆 杠 杜材 村 杏 极 李 杨 求 更 束 豆 两 丽 医 辰 励 否还 歼 来 连 步 坚 旱 盯 呈 时 吴 助 县 里 呆 园旷 围 呀 吨 足 邮 男 困 吵 串 员 听 吩 吹 呜 吧吼 别 岗 帐 财 针 钉 告 我 乱 利 秃 秀 私 每 兵估 体 何 但 伸 作 伯 伶 佣 低 你 住 位 伴 身 皂佛 近 彻 役 返 余 希 坐 谷 妥 含 邻 岔 肝 肚 肠龟 免 狂 犹 角 删 条 卵 岛 迎 饭 饮 系 言 冻 状亩 况 床 库 疗 应 冷 这 序 辛 弃 冶 忘 闲 间 闷判 灶 灿 弟 汪 沙 汽 沃 泛 沟 没 沈 沉 怀 忧 快完 宋 宏 牢 究 穷 灾 良 证 启 评 补 初 社 识 诉诊 词 译 君 灵 即 层 尿 尾 迟 局 改 张 忌 际 陆阿 陈 阻 附 妙 妖 妨 努 忍 劲 鸡 驱 纯 纱 纳 纲驳 纵 纷 纸 纹 纺 驴 纽 奉 玩 环 武 青 责 现 表 规 抹 拢 拔 拣 担 坦 押抽 拐 拖 拍 者 顶 拆 拥 抵 拘 势 抱 垃 拉 拦 拌幸 招 坡 披 拨 择 抬 其 取 苦 若 茂 苹 苗 英 范直 茄 茎 茅 林 枝 杯 柜 析 板 松 枪 构 杰 述 枕丧 或 画 卧 事 刺 枣 雨 卖 矿 码 厕 奔 奇 奋 态欧 垄 妻 顷 转 斩 轮 软 到 非 叔 肯 齿 些 虎虏 肾 贤 尚 旺 具 果 味 昆 国 昌 畅 明 易 昂 典固 忠 咐 呼 鸣 咏 呢 岸 岩 帖 罗 帜 岭 凯 败 贩购 图 钓 制 知 垂 牧 物 乖 刮 秆 和 季 委 佳 侍供 使 例 版 侄 侦 侧 凭 侨 佩 货 依 的 迫 质 欣征 往 爬 彼 径 所 舍 金 命 斧 爸 采 受 乳 贪 念贫 肤 肺 肢 肿 胀 朋 股 肥 服 胁 周 昏 鱼 兔 狐忽 狗 备 饰 饱 饲 变 京 享 店 夜 庙 府 底 剂 郊废 净 盲 放 刻 育 闸 闹 郑 券 卷 单 炒 炊 炕 炎炉 沫 浅 法 泄 河 沾 泪 油 泊 沿 泡 注 泻 泳 泥沸 波 泼 泽 治 怖 性 怕 怜 怪 学 宝 宗 定 宜 审宙 官 空 帘 实 试 郎 诗 肩 房 诚 衬 衫 视 话 诞询 该 详 建 肃 录 隶 居 届 刷 屈 弦 承 孟 孤 陕降 限 妹 姑 姐 姓 始 驾 参 艰 线 练 组 细 驶 织终 驻 驼 绍 经 贯奏 春 帮 珍 玻 毒 型 挂 封 持 项 垮 挎 城 挠 政赴 赵 挡 挺 括 拴 拾 挑 指 垫 挣 挤 拼 挖 按 挥挪 某 甚 革 荐 巷 带 草 茧 茶 荒 茫 荡 荣 故 胡南 药 标 枯 柄 栋 相 查 柏 柳 柱 柿 栏 树 要 咸威 歪 研 砖 厘 厚 砌 砍 面 耐 耍 牵 残 殃 轻 鸦皆 背 战 点 临 览 竖 省 削 尝 是 盼 眨 哄 显 哑冒 映 星 昨 畏 趴 胃 贵 界 虹 虾 蚁 思 蚂 虽 品咽 骂 哗 咱 响 哈 咬 咳 哪 炭 峡 罚 贱 贴 骨 钞钟 钢 钥 钩 卸 缸 拜 看 矩 怎 牲 选 适 秒 香 种秋 科 重 复 竿 段 便 俩 贷 顺 修 保 促 侮 俭 俗俘 信 皇 泉 鬼 侵 追 俊 盾 待 律 很 须 叙 剑 逃食 盆 胆 胜 胞 胖 脉 勉 狭 狮 独 狡 狱 狠 贸 怨急 饶 蚀 饺 饼 弯 将 奖 哀 亭 亮 度 迹 庭 疮 疯疫 疤 姿 亲 音 帝 施 闻 阀 阁 差 养 美 姜 叛 送类 迷 前 首 逆 总 炼 炸 炮 烂 剃 洁 洪 洒 浇 浊洞 测 洗 活 派 洽 染 济 洋 洲 浑 浓 津 恒 恢 恰恼 恨 举 觉 宣 室 宫 宪 突 穿 窃 客 冠 语 扁 袄祖 神 祝 误 诱 说 诵 垦 退 既 屋 昼 费 陡 眉 孩除 险 院 娃 姥 姨 姻 娇 怒 架 贺 盈 勇 怠 柔 垒绑 绒 结 绕 骄 绘 给 络 骆 绝 绞 统 耕 耗 艳 泰 珠 班 素 蚕 顽 盏 匪 捞 栽 捕 振 载赶 起 盐 捎 捏 埋 捉 捆 捐 损 都 哲 逝 捡 换 挽热 恐 壶 挨 耻 耽 恭 莲 莫 荷 获 晋 恶 真 框 桂档 桐 株 桥 桃 格 校 核 样 根 索 哥 速 逗 栗 配翅 辱 唇 夏 础 破 原 套 逐 烈 殊 顾 轿 较 顿 毙致 柴 桌 虑 监 紧 党 晒 眠 晓 鸭 晃 晌 晕 蚊 哨哭 恩 唤 啊 唉 罢 峰 圆 贼 贿 钱 钳 钻 铁 铃 铅缺 氧 特 牺 造 乘 敌 秤 租 积 秧 秩 称 秘 透 笔笑 笋 债 借 值 倚 倾 倒 倘 俱 倡 候 俯 倍 倦 健臭 射 躬 息 徒 徐 舰 舱 般 航 途 拿 爹 爱 颂 翁脆 脂 胸 胳 脏 胶 脑 狸 狼 逢 留 皱 饿 恋 桨 浆衰 高 席 准 座 脊 症 病 疾 疼 疲 效 离 唐 资 凉站 剖 竞 部 旁 旅 畜 阅 羞 瓶 拳 粉 料 益 兼 烤烘 烦 烧 烛 烟 递 涛 浙 涝 酒 涉 消 浩 海 涂 浴浮 流 润 浪 浸 涨 烫 涌 悟 悄 悔 悦 害 宽 家 宵宴 宾 窄 容 宰 案 请 朗 诸 读 扇 袜 袖 袍 被 祥课 谁 调 冤 谅 谈 谊 剥 恳 展 剧 屑 弱 陵 陶 陷陪 娱 娘 通 能 难 预 桑 绢 绣 验 继 球 理 捧 堵 描 域 掩 捷 排 掉 堆 推 掀 授 教 掏掠 培 接 控 探 据 掘 职 基 著 勒 黄 萌 萝 菌 菜萄 菊 萍 菠 营 械 梦 梢 梅 检 梳 梯 桶 救 副 票戚 爽 聋 袭 盛 雪 辅 辆 虚 雀 堂 常 匙 晨 睁 眯眼 悬 野 啦 晚 啄 距 跃 略 蛇 累 唱 患 唯 崖 崭崇 圈 铜 铲 银 甜 梨 犁 移 笨 笼 笛 符 第 敏 做袋 悠 偿 偶 偷 您 售 停 偏 假 得 衔 盘 船 斜 盒鸽 悉 欲 彩 领 脚 脖 脸 脱 象 够 猜 猪 猎 猫 猛馅 馆 凑 减 毫 麻 痒 痕 廊 康 庸 鹿 盗 章 竟 商族 旋 望 率 着 盖 粘 粗 粒 断 剪 兽 清 添 淋 淹渠 渐 混 渔 淘 液 淡 深 婆 梁 渗 情 惜 惭 悼 惧惕 惊 惨 惯 寇 寄 宿 窑 密 谋 谎 祸 谜 逮 敢 屠弹 随 蛋 隆 隐 婚 婶 颈 绩 绪 续 骑 绳 维 绵 绸绿琴 斑 替 款 堪 搭 塔 越 趁 趋 超 提 堤 博 揭 喜插 揪 搜 煮 援 裁 搁 搂 搅 握 揉 斯 期 欺 联 散惹 葬 葛 董 葡 敬 葱 落 朝 辜 葵 棒 棋 植 森 椅椒 棵 棍 棉 棚 棕 惠 惑 逼 厨 厦 硬 确 雁 殖 裂雄 暂 雅 辈 悲 紫 辉 敞 赏 掌 晴 暑 最 量 喷 晶喇 遇 喊 景 践 跌 跑 遗 蛙 蛛 蜓 喝 喂 喘 喉 幅帽 赌 赔 黑 铸 铺 链 销 锁 锄 锅 锈 锋 锐 短 智毯 鹅 剩 稍 程 稀 税 筐 等 筑 策 筛 筒 答 筋 筝傲 傅 牌 堡 集 焦 傍 储 奥 街 惩 御 循 艇 舒 番释 禽 腊 脾 腔 鲁 猾 猴 然 馋 装 蛮 就 痛 童 阔善 羡 普 粪 尊 道 曾 焰 港 湖 渣 湿 温 渴 滑 湾渡 游 滋 溉 愤 慌 惰 愧 愉 慨 割 寒 富 窜 窝 窗遍 裕 裤 裙 谢 谣 谦 属 屡 强 粥 疏 隔 隙 絮 嫂登 缎 缓 编 骗 缘瑞 魂 肆 摄 摸 填 搏 塌 鼓 摆 携 搬 摇 搞 塘 摊蒜 勤 鹊 蓝 墓 幕 蓬 蓄 蒙 蒸 献 禁 楚 想 槐 榆楼 概 赖 酬 感 碍 碑 碎 碰 碗 碌 雷 零 雾 雹 输督 龄 鉴 睛 睡 睬 鄙 愚 暖 盟 歇 暗 照 跨 跳 跪路 跟 遣 蛾 蜂 嗓 置 罪 罩 错 锡 锣 锤 锦 键 锯矮 辞 稠 愁 筹 签 简 毁 舅 鼠 催 傻 像 躲 微 愈遥 腰 腥 腹 腾 腿 触 解 酱 痰 廉 新 韵 意 粮 数煎 塑 慈 煤 煌 满 漠 源 滤 滥 滔 溪 溜 滚 滨 粱滩 慎 誉 塞 谨 福 群 殿 辟 障 嫌 嫁 叠 缝 缠静 碧 璃 墙 撇 嘉 摧 截 誓 境 摘 摔 聚 蔽 慕 暮蔑 模 榴 榜 榨 歌 遭 酷 酿 酸 磁 愿 需 弊 裳 颗嗽 蜻 蜡 蝇 蜘 赚 锹 锻 舞 稳 算 箩 管 僚 鼻 魄貌 膜 膊 膀 鲜 疑 馒 裹 敲 豪 膏 遮 腐 瘦 辣 竭端 旗 精 歉 熄 熔 漆 漂 漫 滴 演 漏 慢 寨 赛 察蜜 谱 嫩 翠 熊 凳 骡 缩慧 撕 撒 趣 趟 撑 播 撞 撤 增 聪 鞋 蕉 蔬 横 槽樱 橡 飘 醋 醉 震 霉 瞒 题 暴 瞎 影 踢 踏 踩 踪蝶 蝴 嘱 墨 镇 靠 稻 黎 稿 稼 箱 箭 篇 僵 躺 僻德 艘 膝 膛 熟 摩 颜 毅 糊 遵 潜 潮 懂 额 慰 劈操 燕 薯 薪 薄 颠 橘 整 融 醒 餐 嘴 蹄 器 赠 默镜 赞 篮 邀 衡 膨 雕 磨 凝 辨 辩 糖 糕 燃 澡 激懒 壁 避 缴戴 擦 鞠 藏 霜 霞 瞧 蹈 螺 穗 繁 辫 赢 糟 糠 燥臂 翼 骤鞭 覆 蹦 镰 翻 鹰警 攀 蹲 颤 瓣 爆 疆壤 耀 躁 嚼 嚷 籍 魔 灌蠢 霸 露 囊罐";

    /// <summary>
    /// Limits how long CheckOpenLC waits for login before it falls back to the saved URL.
    /// </summary>
    private CTimer      mOpenUrlTimer = new CTimer();

    void Start()
    {
    }

    public static UIUpdate Instance()
    {
        return s_Instance;
    }

    void Awake()
    {
        // A login is started only when the SDK reports no session and no login error; a nonzero
        // error code suppresses the automatic attempt here.
        if (!AndroidManager.Instance().Call<bool>("IsLogin") && AndroidManager.Instance().Call<int>("GetLoginErrorCode") == 0)
        {
            AndroidManager.Instance().Call("Login");           
        }
        
        Transform trans = NGUITools.FindChild(gameObject, "bg_update");
        trans = NGUITools.FindChild(gameObject, "bg_logo");
        if (trans)
        {
            m_ObjLogo = trans.GetComponent<UISprite>();
        }

        // update1 and bg3_update must exist under this object, because .gameObject is read
        // straight from the lookup result.
        mObjSubWnd = NGUITools.FindChild(gameObject, "update1").gameObject;
        mObjAniCircle = NGUITools.FindChild(mObjSubWnd, "bg3_update").gameObject;
        Vector3 v3 = new Vector3();
        v3.z = -360;
        // Adds -360 degrees around z every 1.5 s, looped and linear, so the circle spins at a
        // steady speed for as long as it exists.
        iTween.RotateAdd(mObjAniCircle, iTween.Hash("amount", v3, "time", 1.5, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));

        // The instance is published only after the child lookups above have completed.
        s_Instance = this;        


        mTipTimer.StartUp(TIP_CHECKTIME);
        m_Label_Desc.text = TIP_CONNECT;
        m_Label_Progress.text = string.Empty;
    }

	void FixedUpdate()
	{
        if (!gameObject.activeSelf)
            return;

        // Outside the update state the labels keep whatever they last showed.
        if (GameProcedure.Instance().GetCurState() != GAMESTATE.UPDATE_STATE)
            return;
                
		// Nothing changes while the server config loads, so the "Connecting..." text set in Awake
		// stays on screen.
		if( GameProcedure.m_ProUpdate.GetStatus() == UPDATE_STATUS.UPDATE_STATUS_LoadingServerConfig )
		{
			return;
		}

        int AllNum = GameProcedure.m_ProUpdate.GetAllPackageNum();
        // The zip branch also needs a positive package count; with zero packages control falls
        // through to the other states.
        if (AllNum > 0 && GameProcedure.m_ProUpdate.GetStatus() == UPDATE_STATUS.UPDATE_STATUS_LoadingZip)
        {
            m_Label_Desc.text = TIP_UPDATE;
            // The slider is reset to 0 before it is shown, so it does not briefly display a value
            // left over from an earlier phase.
            if (!m_ObjSlider.gameObject.activeSelf)
            {
                m_ObjSlider.value = 0.0f;
                m_ObjSlider.gameObject.SetActive(true);
            }

            int iCurPacketNum = GameProcedure.m_ProUpdate.GetCurPackage();
            
            float pos = GameProcedure.m_ProUpdate.GetProgress();            
            // Progress is treated as a 0–1 fraction and truncated, so 0.457 gives 45 and the text
            // "45% "; this branch keeps a trailing space that the other branches lack.
            m_Label_Progress.text = string.Format("{0:D}% ", (int)(pos * 100));            

            m_ObjSlider.value = pos;

            if (mTipTimer.IsActive() && mTipTimer.ToNextTime())
            {
                
            }
            
            // Shows the current package against the total, e.g. "3 / 8"; the total is read again
            // here rather than reusing AllNum.
            m_Label_Num.text = iCurPacketNum.ToString() + " / " + GameProcedure.m_ProUpdate.GetAllPackageNum().ToString();                    
        }
        else
        {
            // Outside zip downloading the package counter is blanked, so it appears only while
            // packages are being counted.
            m_Label_Num.text = string.Empty;            


            // The resource-load, APK-download and download-finished states share the same slider
            // and percentage display; only resource loading also polls the tip timer.
            if (GameProcedure.m_ProUpdate.GetStatus() == UPDATE_STATUS.LOADRES_SYNC)
            {
                m_Label_Desc.text = TIP_UPDATE;
                if (!m_ObjSlider.gameObject.activeSelf)
                {
                    m_ObjSlider.value = 0.0f;
                    m_ObjSlider.gameObject.SetActive(true);
                }

                float pos = GameProcedure.m_ProUpdate.GetProgress();
                m_Label_Progress.text = string.Format("{0:D}%", (int)(pos * 100));
                
                m_ObjSlider.value = pos;

                if (mTipTimer.IsActive() && mTipTimer.ToNextTime())
                {
                    
                }
            }
            else if (GameProcedure.m_ProUpdate.GetStatus() == UPDATE_STATUS.UPDATE_DOWNLOAD_APK)
            {
                m_Label_Desc.text = TIP_UPDATE;
                if (!m_ObjSlider.gameObject.activeSelf)
                {
                    m_ObjSlider.value = 0.0f;
                    m_ObjSlider.gameObject.SetActive(true);
                }

                float pos = GameProcedure.m_ProUpdate.GetProgress();
                m_Label_Progress.text = string.Format("{0:D}%", (int)(pos * 100));

                m_ObjSlider.value = pos;
            }            
            else if (GameProcedure.m_ProUpdate.GetStatus() == UPDATE_STATUS.UPDATE_DOWNLOAD_OVER)
            {
                m_Label_Desc.text = TIP_UPDATE;
                if (!m_ObjSlider.gameObject.activeSelf)
                {
                    m_ObjSlider.value = 0.0f;
                    m_ObjSlider.gameObject.SetActive(true);
                }

                float pos = GameProcedure.m_ProUpdate.GetProgress();
                m_Label_Progress.text = string.Format("{0:D}%", (int)(pos * 100));

                m_ObjSlider.value = pos;

            }
        }                   
	}

    void GeneratorTip()
    {
        // Nothing happens until the message strings are loaded, because the tip count comes from
        // them.
        if (GameMessage.Instance().GetCount() <= 0)
        {
            return;
        }

        if (mTipNum == 0)
        {
            // int.Parse throws on text that is not an integer, so the progresstipnum message must
            // hold a plain number.
            mTipNum = int.Parse(GameMessage.GetString("progresstipnum"));
        }
        
        if ( mTipNum > 0 )
        {
            
            int nIndex = -1;
            int j;
            // Up to three draws try to avoid repeating the previous tip. If all three repeat,
            // nIndex keeps the repeated value and mLastTipIndex stays as it was.
            for (j = 0; j < 3; ++j)
            {
                // With mTipNum of 1 every try returns 0, so after the first call the loop ends
                // with nIndex equal to the last index.
                nIndex = UnityEngine.Random.Range(0, mTipNum);
                if (nIndex != mLastTipIndex)
                {
                    mLastTipIndex = nIndex;
                    break;
                }
            }

            if (nIndex < 0)
            {
                return;
            }
        }

    }


    /// <summary>
    /// The name argument is not used; the one update atlas is returned, and it is null until
    /// ActiveUpdateAtlas has run.
    /// </summary>
    public UIAtlas GetAtlas( string name )
    {
        return m_atlasUpdate;
    }

    public void ActiveUpdateAtlas()
    {
        if (m_atlasUpdate == null)
        {
            // The atlas prefab is instantiated only while m_atlasUpdate is null; later calls reuse
            // the existing instance.
            GameObject obj = (GameObject)Instantiate(Resources.Load("UI/atlas/Update/update") as GameObject);
            if (obj != null )
            {
                m_atlasUpdate = obj.GetComponent<UIAtlas> ();
            }
        }

        // The texture is checked separately because ClearAtlas drops only the texture, so a later
        // call reloads it without creating a new instance.
        if (m_atlasUpdate.spriteMaterial.mainTexture == null)
        {
            m_atlasUpdate.spriteMaterial.mainTexture = Resources.Load("UI/atlas/Update/updatet") as Texture;
        }
    }

    /// <summary>
    /// Only the texture reference is cleared; the atlas object remains. Before ActiveUpdateAtlas
    /// there is nothing to clear.
    /// </summary>
    public void ClearAtlas()
    {
        if (m_atlasUpdate != null)
            m_atlasUpdate.spriteMaterial.mainTexture = null;
    }

    public void SetVisiable(bool bVisiable)
    {
        // Showing skips SetActive when the object is already active; hiding always calls
        // SetActive(false).
        if (bVisiable)
        {
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(false);            
        }
    }

    public void ShowSubWindow(bool bShow)
    {
        mObjSubWnd.SetActive(bShow);
        // Toggling the sub-window either way also clears the tip timer.
        mTipTimer.Clear();
    }

    public void ShowLogo(bool bShow)
    {
        if (bShow)
        {
            if (m_ObjLogo != null && m_ObjLogo.gameObject != null)
            {
                m_ObjLogo.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_ObjLogo != null && m_ObjLogo.gameObject != null)
            {
                m_ObjLogo.gameObject.SetActive(false);
            }
        }
    }

    public void OnLiveSupport()
    {
        // The flag must be set before the coroutine starts, because CheckOpenLC does nothing while
        // it is false; clearing it is also what ends the coroutine's loop.
        mbOpenUrl = true;
        StartCoroutine(CheckOpenLC());
    }

    /// <summary>
    /// Stores the current live-chat URL in PlayerPrefs so CheckOpenLC can still open a page when
    /// login does not finish. An empty URL leaves any earlier saved value in place.
    /// </summary>
    public static void OnSaveLiveSupport()
    {
        string url = AndroidManager.Instance().Call<string>("GetLivechatURL");
        if( !string.IsNullOrEmpty(url) )
            PlayerPrefs.SetString("JALVEDORSaveLiveSupport", url);
    }

    System.Collections.IEnumerator CheckOpenLC()
    {
        if( mbOpenUrl )
        {
            // The 2-second timer starts once per run. Because polls are 0.3 s apart, the fallback
            // fires on the first check after the timer expires, around the seventh wait.
            mOpenUrlTimer.StartUp(2.0f);
            while (mbOpenUrl)
            {
                // Until login completes, the loop waits 0.3 s between polls, and the fallback
                // check below runs after each wait.
                if(!AndroidManager.Instance().Call<bool>("IsLogin"))
                {
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    // After login the URL is opened only if it is non-empty, but the flag is
                    // cleared either way, so an empty URL ends the coroutine without opening
                    // anything and without using the fallback.
                    var url = AndroidManager.Instance().Call<string>("GetLivechatURL");
                    if(!string.IsNullOrEmpty(url))
                    {
                        GameProcedure.OpenURLOutSide(url);
                    }
                    mbOpenUrl = false;
                }

                if (mbOpenUrl && mOpenUrlTimer.IsActive() && mOpenUrlTimer.IsTimeOut())
                {
                    // Uses the URL saved by OnSaveLiveSupport first, and a built-in default page
                    // only if nothing was stored.
                    string url = PlayerPrefs.GetString("JALVEDORSaveLiveSupport", string.Empty);
                    if (string.IsNullOrEmpty(url))
                        url = "http://livechat.example/mobile/livesupport.php?gid=YOUR_GAME_ID&uid=&username=&game_info=";
                    GameProcedure.OpenURLOutSide(url);
                    mbOpenUrl = false;
                }
            }
        }
    }
}
