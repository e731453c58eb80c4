/*
 * Runs the rules of a match between one player and a set number of AI enemies. When matching
 * starts it creates the enemies inactive and without gravity, and at countdown it places them at
 * shuffled spawn points and switches gravity on. On the title screen it destroys them again. Every
 * death, from the player or an enemy, goes through LosePlayer. LosePlayer lowers a shared alive
 * count, drops dead enemies from ActiveEnemies, retargets the enemies' AI and picks the winner or
 * the Success state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HyperCasual;
using UniRx;
using UnityEngine;

public class GameRuleController : SingletonMonoBehaviour<GameRuleController>
{
    /// <summary>
    /// Total participants, meaning the enemies plus the one player; for example, enemyNum 3 gives
    /// 4. InitGame seeds nowPlayerCount from this value.
    /// </summary>
    public int PlayerNum
    {
        get { return enemyNum + 1; }
    }


    /// <summary>
    /// Enemies still in the match. CreateEnemy fills it, LosePlayer removes an enemy when it dies,
    /// and DeletePlayers empties it. AI changes, fixed-update forwarding and the outcome checks all
    /// work on this list only.
    /// </summary>
    public List<BallHolderController> ActiveEnemies { get; } = new List<BallHolderController>();
    public BallHolderController Player
    {
        get { return player; }
    }

    [SerializeField] private BallHolderController player;
    [SerializeField] private BallHolderController EnemyPrefab;
    /// <summary>
    /// Enemies spawned per match. A value of exactly 1 starts the lone enemy on the AttackPlayer
    /// AI; any other value starts them on RandomWalk.
    /// </summary>
    [SerializeField] private int enemyNum = 1;
    /// <summary>
    /// Participants still counted as alive, player included. InitGame resets it, and LosePlayer
    /// lowers it until it reaches 1.
    /// </summary>
    private int nowPlayerCount;
    /// <summary>
    /// Pool of enemy display names. It is static, so the reshuffle in SetEnemies replaces it for
    /// every instance and carries into later matches. CreateEnemy reads the entry at the enemy's
    /// index, so enemyNum must not exceed its length.
    /// </summary>
    private static string[] nameList = {
        "骑着蜗牛。", "别犯贱", "凹凸Man", "老鸡抓小鹰", "爷不缺孙子", "喵oo", "陌影0", "香诗翠", "十梦九你", "沉默U", "忧郁逗比", "輸給o時咣", "盗墓贼", "24K纯贱", "芬芬"
        , "情话与狗", "柠檬心", "薄荷情", "甜小妞", "念念不忘", "妞给爷站住", "丑病难医", "发霉的情书", "笑伴孤单", "笙歌i", "墨oo", "旧言虐心", "炸了SM", "劫走EXO", "龙", "零零柒"
        , "﹏執念", "手插口袋", "萌了个兔", "心碎谁买单", "娇气的小奶包", "纯情小火鸡", "云想衣裳", "小草", "任性", "三叔公", "闷油瓶", "无邪", "胖子", "死肥仔"
        , "小哥", "那只喵", "小笨蛋o", "大笨瓜o", "蜡笔小新@", "蜡笔小舅@", "择一城终老", "择一人深爱", "囡囯因囚", "打伞的鱼", "溺水的猫", "麻辣烫", "小辣条", "咕-_-"
        , "噬魂", "啊呸！", "咕噜咕噜", "Ao初见", "吥稀罕", "以若山", "笑看红尘", "哼~", "命*", "囍", "[妄]", "浅笑oo", "青鸾", "求败", "蜜兮", "#若曦", "灭世", "魂淡", "｛孤心｝"
        , "o夏樱", "南巷*", "深井冰", "飞雨", "相思浓", "萌小丁", "月牙儿", "薄灵阳", "樱小桃~", "陌上桑", "香思松", "逗小逼", "旗才艺", "甜小妞", "1+1=3", "闾丘山雁", "透心凉", "笑回首"
        , "戈飞翔", "糖小果", "钱海秋", "真凝心", "么么哒", "昔其雨", "泪眸人", "别再念", "伊筱沫", "菊花开", "白风", "半神经", "哎呦喂", "洛可可", "屎太浓", "九尾狐", "本明远", "行文华"
        , "陌若惜", "墨小沫", "糖长老", "喵先生", "24K天然", "奥巴喵", "琴心", "你亲爹", "薄荷凉", "灵凡", "飞白", "简小兮", "花裤衩", "梅Oo", "兰Oo", "竹Oo", "菊Oo", "过路人"
        , "忆Oo红颜", "听风吟", "猫Oo小咪", "小梨涡", "浅浅夏", "柠檬心i", "A书白", "T和T", "冬莲", "淡夏之", "兔小乖", "小萝莉m", "花朵朵", "吐泡泡oo", "小幸福", "萌嘟嘟", "凹凸曼", "好菇凉"
        , "抄凝雪", "99.90%", "留景同", "加载中…", "凉人夢", "不讨囍i", "冼华美", "o梦倾城", "环嘉玉", "薄荷绿", "钻石泪", "水晶", "乐然", "逗比症", "格式化", "怪叔叔", "没文化", "x小学生"
        , "LOL", "撸啊撸", "疯癫范er", "下载中....", "哼小曲", "懒喵喵~", "囚心锁", "特困zZZ", "维她命", "冷Oo", "小偏执i", "陌路人", "亚咩跌", "打酱油", "酱油王", "挂机", "印度阿三", "你美"
        , "爹啊", "邸夏彤", "巴扎嘿i", "思雁", "经涵山", "逢水之", "单于语海", "櫻之舞", "墨小墨", "雨萌萌", "熊如云", "颜小柒", "旗傲安", "别掏心", "残泪=", "猪猪zZZ", "萌呆猪", "离心咒"
        , "贸芳洁", "奥特蛋o", "陀晗雨", "怪我瞎i", "拉勾勾", "翠寒凝", "洋子舒", "声声念Oo", "｛醉相思｝", "[呛人心]", "凹凸萌", "清奇文", "舒灵波", "圣杰", "柯", "hehe", "呵呵"
        , "猪坚强", "语柳", "学乐容", "布水风", "陌小沫", "小情歌", "猫o喵", "北城=忆", "燕晓彤", "犯小贱~", "弭希彤", "(OoO)", "詹驰婷", "米唐", "嘟嘟嘴", "第五以南", "抱抱熊"
        , "巴巴爸爸", "比卡丘o", "比卡~比卡", "诺吟怀", "犁运凯", "乐成", "原静安", "求泰清", "毒心術", "祝玛丽", "咪咪兔", "莫念他", "锐友安", "一南", "风煜祺", "万伶伶", "波哩瓶"
        , "飘来五个字", "逗你玩~", "伪淑女", "第夏山", "少心怡", "碧鲁翠梅", "骑青旋", "图门阳成", "心太冷", "看！灰鸡", "神经", "游欣彤", "紫云", "简暄和", "朕好萌", "保莺莺", "_樱花巷"
        , "一筐猪", "嘘!安静", "三及第", "回家吃饭", "求勾搭", "已注销", "赫连迎蓉", "竺玲玲", "景长星", "妖小精", "巢香莲", "莫小言", "买依薇", "硕向槐", "冉天心", "盛水冬", "招静娴"
        , "雅蠛蝶", "何弃疗", "蹦叉叉", "情流感", "哎呀呀o", "天然呆zZ", "娃哈哈", "女硬汉", "失忆症", "敌敌畏", "鸡蛋", "小鸡鸡", "Oo珑玲", "木槿花*", "二湿胸", "切克闹", "念念不忘"
        , "十梦九你", "汪昭昭", "沫沫浅言", "浅陌初心", "情癌晚期", "小喵喵YY", "绳灵秋", "波半梅", "琴和雅", "之冰巧", "柠萌小姐", "不囍人潮i", "噢,特慢~", "伱好瞎*", "猜不透o", "自作孽"
        , "在景龙", "xX鸡蛋", "櫻花~祭", "沙秀洁", "Zz兮兮", "我呸！", "我也呸！", "Me小懒虫", "番小茄", "猪猪侠", "我是超人", "动感光波", "宇智波~", "鸣人", "六道仙人", "木叶", "Oo晓oO"
        , "借个吻", "顏小朵o", "类敏思", "根号四", "求骚扰", "笪怀梦", "普以晴", "哀月天", "毛毛虫", "田又青", "未命名", "唯Ta命", "雪", "闹心*", "化嘉悦", "蛋小疼", "良德辉", "仵灵波"
        , "史安莲", "偷心贼~", "随怀芹", "多余旳解释", "浅唱夜旳美", "放弃幸福", "微笑面对一切", "爵~maN", "空虚", "_佐瞧瞧", "Oo苑", "偏执旳温柔", "W@无情", "北极想你", "路飞", "请勿打扰"
        , "何必太天真", "夜~太美", "放下你和所有", "放手", "贪婪的想念", "9527", "静静的思念", "骨感美～", "ni花痴", "被情所困、", "~佑瞄瞄", "俄还好", "小妖、精", "忒笨", "傻子", "终淡化了美"
        , "你，不配我", "_堅=強", "对你的冷漠", "陌路夜未央", "小涩先生", "诶！爷我赞", "坏pi气", "O老男人", "浅雨夕", "心痛算什么", "衮开、", "陪你到老", "落寞oo", "~迷糊娃~", "简单旳爱", "衬托去爱"
        , "喲、妞你赞", "逗妇乳", "亦莫离", "不No", "落花殇", "雪", "卡布奇~诺", "qq网名", "再次邂逅i", "空白式", "x呆子x", "爱只为她", "苍涼", "尔如此冷淡", "光腚局", "沉淀！", "大老公"
        , "笑着哭!", "不要离开我", "非主流网名", "默默然", "念直至成伤", "保质期", "一脸B相", "伤的太彻底", "呐爱", "迷恋", "手拿香烟", "库破个洞", "中央一套", "水立方", "喔不昰玩具", "半面妆"
        , "Oo暧昧", "如果他", "空荡荡的心", "凄迷", "一纸离人醉", "情断心却相", "Oo栥", "安蓝儿", "叫我女王", "曾经的你", "唱征服", "小自摸", "胡了~", "大三元", "大四喜", "一起疯了", "你已被淘汰"
        , "不好玩", "下一站", "樱花", "为你流泪", "余温，散尽", "妖怪", "我还小", "禽小兽", "离别yi刻", "不安青春", "仰起头~", "海绵宝宝", "心已凉", "给爷爬远点", "不开则待", "孩，他爹", "苏浅蓝"
        , "那些过往", "头碰头", "藕断丝却连", "刺青", "一分钟我等你", "G小调", "秋香先生", "呐个牠", "小呆呱er", "安*陌离", "我只爱你", "回到最初", "背后的孤独", "情侣", "Kennedy", "夜伴歌笙"
        , "卑微", "静止oo", "笑微笑", "贪婪", "~昵称", "~签名", "渗透的葬礼", "寂寞在掉泪", "xi惜相命", "裝B控", "女人!依旧", "一起来看雷阵", "克制,", "一场梦而已", "’听天由命", "怒放在异域"
        , "我是大怪兽", "呐爱狠美", "女神", "幸福棒棒糖", "敷衍", "雅典娜", "对不起", "院子里画沙", "脆弱不堪", "被窝﹖爱", "我爱RMB", "爱到何时", "疯人愿", "回眸醉倾城", "冷血动物", "冬冷"
        , "R幻影", "欧美式接吻", "请，带走", "唯一的幸福", "圈圈那叉叉", "葬痴心", "㈠个", "初雪", "跟屁虫", "细数惭愧", "曲終人散", "負二代", "褪色的承诺", "花开则守", "负能量", "夏子洛", "自大狂"
        , "禁锢的誓言", "回忆终止", "刺眼旳情侣", "唇齿间的爱", "情侣~装", "明天H", "我喜欢她", "妾随", "qq情侣", "QQ企鹅", "苍老师", "自述", "qq情侣网名", "玩火自焚", "工藤新一", "柯南", "婚礼礼堂"
        , "花样年华", "滚好么", "哭着高兴%", "宝贝不哭", "间接性抑郁", "流泪淂心碎", "m，嗨起", "你无可取代", "初吻给了烟", "记得忘记", "大雨噼啪响", "思密达", "老婆吃米线", "君追", "望_", "贪婪"
        , "若初見", "凌乱，离别", "网名大全", "美丽的另一端", "祈~祷", "傻瓜Ina", "He猪", "Oo沁", "淡淡的思绪", "自恋狂", "你太小", "假装", "美国内衣", "妮听咱话", "完美的爱", "1颗永流传"
        , "自娱自乐", "未语人先羞", "顽固不化", "C咯", "小不点er", "毁灭", "伊~小夏", "亲，你左脸", "绝杀%", "痛苦的/呻吟", "蔓延2j", "如今Ac", "O哦", "大人、恕罪", "所谓的温暖", "寂寞好了"
        , "一脸苍白i", "烟花落", "带我飞", "头文字D", "不是本人", "红颜祸水", "纠结旳SS", "不要这样", "莫i相忘", "大白痴", "22相亲", "彻底放弃了", "回忆那么真", "念念不忘", "换位思考"
        , "珍VC", "我幻成殇", "正经人", "转身说再见", "开始明了", "“疯女人”", "陌摸", "微笑>失忆", "心碎~囧", "伤心过了头", "L娘子", "花=有毒=", "、受伤、", "深深小安", "莫~大宝"
        , "烦恼%", "幽明自若", "(艮)悲伤", "纠缠", "学会爱", "毒毒毒", "深夜、徘徊", "~那么美", "淡_然", "牵绊情愫", "我喜欢他", "默许那青春", "拜托说爱我", "太假", "[绿茶]", "我是奧特曼"
        , "果粒、橙", "不懂珍惜", "龙舌兰", "卟~怕", "JJ初始化", "侵蚀内心", "Yi心情", "浅浅小鸣", "依賴你所有", "紫涙嘫", "1种矜持", "夜ト负紅唇", "自惭形秽、", "听风在唱歌", "—抛弃"
        , "太过于执着", "有夫之夫", "木头人", "~、落幕", "我会很在乎", "俄好想迩", "达芬奇", "哼，涐吐", "记忆狠清晰", "纠结", "以後呢?", "男人、繁华", "时光逆转", "此生不坏", "停在昨天"
        , "陌生到认识", "（疯男人）", "黑夜里失眠", "为你痴迷", "誓言~", "花亦殘", "心，绞痛", "无言以对", "呤!!", "若相惜", "Mr糖", "后补情人", "执着", "叛逆", "埋葬那份爱", "发霉的花"
        , "文明人", "没人疼？", "错过，遗憾", "长相思守", "浅浅的回忆", "骗局", "少黑", "观世音菩萨", "俄对花儿笑", "流言蜚語", "心的束缚", "伪裝的幸福", "、红妆落笔", "Oo傻吖頭", "一手的触碰"
        , "越长越不安", "那傻蛋", "老公喝拉面", "致命德毒药", "所有M不住", "披羊皮的狼", "执著的女人", "婚礼洞房", "Oo熊猫", "长大嫁你", "菊花怒放", "吟唱怕寂寞", "爱拉乌由", "1起走", "C大调"
        , "芦苇F浅", "早已该放手", "习惯性隐身", "<午夜m>", "延>X", "没人疼孩子", "霸占灵魂%", "、哎喲喂", "小、白痴", "被窝里=", "贪恋你温柔", "需要ai", "另一种平静", "可惜不是伱", "又岂在朝暮"
        , "自说自话", "联盟", "释(怀", "<唇红", "如果当时、", "d小调", "寻找~寄托", "刺青", "若弱C", "行尸走肉", "不爱请闪开", "满足ni", "Y夜秋凉", "我是谁", "花自毁", "毛利、", "上瘾的烟"
        , "一夜七次郎", "32场", "我是歌手", "续写呐份情", "唯1的唯一", "喂，要爱我", "时间淡一切", "你带走了爱", "蹲在脚落", "也，許", "所以狠在乎", "偷偷恋NI", "逆流成河", "为何", "莫小柒i", "笑狠徦"
        , "寂寞B", "腊笔小东", "原我狠犯贱", "放肆的微笑", "霸道的占有", "欧巴", "笑痴笑G", "按到角落", "谎言可笑", "也许", "壁咚", "给不了告白", "董式小内衣", "韦小宝", "爱新觉罗", "卡卡西"
        , "多情的美景", "分局", "愛米丝U", "12不许动", "老实人", "安靜初秋", "不该的曾经", "尝试放纵", "已婚女嗨", "苦涩占内心", "小妖小姐", "菊花残", "流年换给", "一个人的伤悲", "XOC莫", "深蓝Xx"
        , "占领网吧", "爱旳偏执", "回不去旳甜", "小小乖", "微笑暂离", "刺痛，的心", "我被你拥有", "·追寻你的脚", "别离开我身边", "猪一样队友", "小gg", "悄悄的", "涂鸦", "【宿命】", "上个路口", "咋卜好"
        , "泪悄然而下", "嘿尔的心呢", "欲哭无泪", "我们旳愛", "CM犯贱", "云淡，风清", "大宝剑", "一条龙", "局外人", "死一般的静", "浮云、暖", "王八蛋", "上集回顾", "咱，乖乖", "厮守", "时间在怂恿"
        , "罗小乖", "Wooll", "依、太难", "瞬间变化", "MS女人", "看透不说透", "释放灵魂", "有你的幸福", "网名已过期", "五脏俱全", "不再服务器", "不在服务区", "先生靠过来", "客官，不要", "等待出嫁"
        , "那夜床单红", "浅蓝", "呐喊这幸福", "假装听不见", "惊魂者", "花花女人", "好喜欢", "很丑很温柔", "半夏、寂", "续写呐份爱", "转身就是妳", "刺入骨髓", "威尼斯迷路", "寂寞别说爱", "_谄媚"
        , "一起装B", "骑猪看夕阳", "白日里做梦", "坦荡蛋", "与子偕老", "咱、好好的", "伤到死为止", "初见温柔", "洛小北", "自欺欺人", "玩消失", "T=依赖", "静静的想念", "男人的眼泪", "未来很渺茫"
        , "狠好", "俗不可耐", "佐岸佑转", "伤口在蔓延", "如此、灰白", "da相公", "我的所有", "_初夜", "开心%", "梦里，花落", "替代品", "街角哭泣", "夜<深了>", "恩，我狠笨", "DF不弃", "欺骗了谁"
        , "因为狠爱你", "似情非情", "靜靜的", "TTx暧昧", "一败涂地", "一盏煽情美", "(原来呢)", "已掉线", "<老>男人", "换一种心情", "动感超人", "嘴咬嘴", "汉界~", "何必当初?", "淡陌HL", "太自私"
        , "爱疯", "肾6", "奢华杜少爷", "肾手表", "揪心旳痛", "俘虏你的心脏", "看穿oo", "我累了,", "下个路口", "泪流", "思绪很乱", "w我呸!", "花事、", "、懦夫", "作孽啊！", "时间旅行者", "凉飕飕"
        , "向钱看齐", "麻雀虽小", "煙、花很美", "情只为他", "空白情绪", "恩，我狠傻", "爱将我包围", "窈窕绅士", "花谢花开", "伯虎小姐", "火染指尖", "隐身", "按到墙上", "嘿嘿", "潇洒无所谓"
        , "一路向西", "唐长老", "丑的可以", "我是良民", "风干了的伤", "那笨蛋", "主题、曲", "拾来的爱情", "随心而愈", "柔温~将至", "苊好爱尔", "、疯子", "莎凹", "沵若成诗", "伤感的舞步"
        , "眼眸印温柔", "诉说那段情", "滴歪歪、", "爽歪歪~", "抹杀你骄傲", "痛依然存在", "i目标i", "你的一切", "似爱不爱", "吟唱很寂寞", "V粟凸", "爱你狠深", "嗯，还行", "不喜欢", "楚河、"
        , "留下的痕迹", "低头深吻", "夜凄凉", "掩面半遮羞", "Co回忆", "埋葬回忆", "要爱情了", "佐佴玎", "红灯区", "灯红酒绿", "呐个Ta", "＜_欲", "非谁莫属", "蹲厕所吃醋", "不安的青春", "如此痛苦"
        , "物非人非", "扭曲旳黑暗", "音乐摇滚", "习惯性依赖", "心事轻梳弄", "抛开所有旳", "看着你失眠", "罪莎", "如果我走了", "嘘", "韩小西", "下集预告", "停止我的心", "爱成全寂寞", "伤狠痛"
        , "猥琐高傲", "海洛茵", "佐岸美", "败柳、开", "我的终结", "呐情", "片刻望你懂", "冷冬", "麻木的青春", "占据你X", "黑黑，黑夜", "地平线oC", "剧终", "心里有个人", "OZ赎罪", "疼ni入芯"
        , "E成過去", "高姿态W", "~祭~恋~", "思考换位", "需减压爱", "冷温柔", "留住我要", "全都是虚假", "白白D天", "所谓的男人", "终日缠绵", "Ss献媚", "续写KK", "麻木、", "陪我到最后"
        , "遥不可及", "XK莫", "毒渗透", "玛萨拉蒂", "苏白染", "别克DD", "m、唱起", "Xiao芸", "冷风如冰%", "无聊！", "呐情狠赞", "99纯金", "裤衩超人", "小宝V", "醉死温柔乡"
        , "重复性上线", "小姐点烟", "好多鱼", "爱过才痴心", "含笑而4", "孙行者悟空", "海岸线~", "暧昧已落幕", "已死请念安", "挣扎、", "浅忧郁H", "花儿对俄笑", "贝多芬", "拒绝、寂寞"
        , "妹mm", "同居", "长大娶妳", "洋qi", "私人小秘书", "羊羊羊", "Xiao琦", "繁华旳街道", "小酷酷", "如果她要", "夜伴未央", "不离、补气", "欲哭i无泪", "(复习)", "小情歌"
    };
    /// <summary>
    /// Wires the controller into the state machine: Title tears enemies down, Matching builds them,
    /// and CountDown places them.
    /// </summary>
    void Start()
    {
        StateManager.Title.OnStart.Subscribe(_ => { DeletePlayers(); });
        StateManager.Matching.OnStart.Subscribe(_ => { InitGame(); });
        StateManager.CountDown.OnStart.Subscribe(_ => { InitEnemiesTransform(); });
        // Delegate handlers fire in the order they were added, so this one runs before the
        // LosePlayer handler at the end of Start. The state moves to LosePlayer and the enemies
        // switch to RandomWalk before the death is counted. Neither happens if no enemies are
        // listed.
        player.OnDead += () =>
        {
            if (ActiveEnemies.Count == 0)
            {
                return;
            }

            StateManager.Instance.ShiftTo(StateManager.LosePlayer);

            ChangeAllEnemiesAI(AIInputWrapper.AiType.RandomWalk);
        };
        // A second Title handler that destroys each enemy still listed in ActiveEnemies when it
        // runs.
        StateManager.Title.OnStart.Subscribe(_ =>
        {
            foreach (var activeEnemy in ActiveEnemies)
            {
                activeEnemy.Destroy();
            }
        });

        // Enemies get their physics step only in the Game, LosePlayer and Result states, so they
        // are not ticked during Matching or CountDown.
        StateManager.Game.OnFixedUpdate.Merge(StateManager.LosePlayer.OnFixedUpdate)
            .Merge(StateManager.Result.OnFixedUpdate).Subscribe(_ =>
            {
                foreach (var enemy in ActiveEnemies)
                {
                    enemy._FixedUpdate();
                }
            });
        // Counts the player's own death through the same path as enemy deaths.
        player.OnDead += () => { LosePlayer(player); };
    }


    /// <summary>
    /// Raised from LosePlayer for each counted death, whether player or enemy.
    /// </summary>
    public event Action<BallHolderController> OnDeadPlayer;
    /// <summary>
    /// Raised from LosePlayer with the last enemy when the player is dead and one enemy remains, or
    /// with the player when no enemies remain.
    /// </summary>
    public event Action<BallHolderController> OnWonPlayer;

    private void InitGame()
    {
        SetEnemies(enemyNum);
        nowPlayerCount = PlayerNum;
    }

    private void SetEnemies(int enemyCount)
    {
        // Sorting by fresh GUID keys shuffles the names, so each match draws a different set for
        // indices 0 to enemyCount - 1.
        nameList = nameList.OrderBy(i => Guid.NewGuid()).ToArray();
        for (int i = 0; i < enemyCount; i++)
        {
            CreateEnemy(i);
        }
    }

    private void CreateEnemy(int idx)
    {
        // The enemy's rank is the player's rank plus an integer offset from -10 to 9, because the
        // int overload's maximum is exclusive. The result is then clamped to a valid requireExp
        // index; for example, rank 5 with offset -8 gives -3, which clamps to 0.
        var rank = ScoreManager.Instance.Rank;
        rank += UnityEngine.Random.Range(-10, 10);
        rank = Mathf.Clamp(rank, 0, ScoreManager.requireExp.Length - 1);
        // The enemy is spawned under this object but kept inactive, with gravity off below, until
        // InitEnemiesTransform places it at CountDown.
        var enemy = Instantiate(EnemyPrefab, transform);
        enemy.gameObject.SetActive(false);
        enemy.PlayerName = nameList[idx];
        // Routes this enemy's death into the shared win/lose bookkeeping.
        enemy.OnDead += () => { LosePlayer(enemy); };
        enemy.Rank = rank;
        enemy.GetComponent<Rigidbody>().useGravity = false;
        enemy.GetComponent<AIInputWrapper>()
            .ChangeAI(enemyNum != 1 ? AIInputWrapper.AiType.RandomWalk : AIInputWrapper.AiType.AttackPlayer);
        SkinManager.Instance.GetRandomSkin().RegisterController(enemy);
        ActiveEnemies.Add(enemy);
    }

    private void InitEnemiesTransform()
    {
        var spawnPoints = FieldManager.Instance.currentField.SpawnPoints;
        // The shuffled spawn points are used round-robin; with 3 points and 5 enemies, the enemies
        // take points 0, 1, 2, 0, 1 of the shuffled order.
        spawnPoints = spawnPoints.OrderBy(_ => Guid.NewGuid()).ToArray();
        var idx = 0;
        foreach (var enemy in ActiveEnemies)
        {
            // Random offset within radius 4, with the circle's x and y mapped onto world x and z.
            var pos = UnityEngine.Random.insideUnitCircle * 4;
            var posFull = spawnPoints[(idx++) % spawnPoints.Length].position + new Vector3(pos.x, 0, pos.y);
            // Forces the start height to 0 whatever the spawn point's y is.
            posFull.y = 0;
            // Activation, re-parenting and initAttitude come before the pose is set. Gravity and
            // SetSnowBall come only after, so physics resumes once the enemy is at its final
            // position.
            enemy.gameObject.SetActive(true);
            enemy.transform.SetParent(this.transform);
            enemy.initAttitude();
            enemy.transform.position = posFull;
            enemy.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f);
            enemy.GetComponent<Rigidbody>().useGravity = true;
            enemy.SetSnowBall();
        }
    }

    private float RandomFieldPos()
    {
        // Uses the int overload of Random.Range, so the result is a whole number from -13 to 12,
        // returned as a float.
        return UnityEngine.Random.Range(-13, 13);
    }


    private void DeletePlayers()
    {
        foreach (var enemy in ActiveEnemies)
        {
            enemy.Destroy();
        }

        // Clearing after destroying keeps destroyed objects out of the list that the next InitGame
        // appends to.
        ActiveEnemies.Clear();
    }

    private void LosePlayer(BallHolderController holder)
    {
        // Once only one participant is counted, later deaths are ignored, so the outcome is
        // settled once.
        if (nowPlayerCount <= 1)
        {
            return;
        }

        nowPlayerCount -= 1;
        var isEnemy = Player != holder;
        // A dead enemy leaves the list at once, but its object lingers for 2 seconds. The player
        // is never removed or destroyed here.
        if (isEnemy)
        {
            ActiveEnemies.Remove(holder);
            Destroy(holder.gameObject, 2f);
        }

        OnDeadPlayer?.Invoke(holder);

        // The outcome checks read player.isDead and the remaining enemy count. Trace with 3
        // enemies: one dies (count 4 to 3, 2 left) and the rest switch to AttackPlayer. When the
        // last two die, 0 are left, so the state shifts to Success and the player is reported as
        // winner.
        if (!player.isDead && ActiveEnemies.Count <= 0)
        {
            StateManager.Instance.ShiftTo(StateManager.Success);
        }

        if (!player.isDead && ActiveEnemies.Count == 2)
        {
            ChangeAllEnemiesAI(AIInputWrapper.AiType.AttackPlayer);
        }

        // Trace with the player dying first: the player's death lowers the count but leaves 3
        // enemies listed. When the enemies fall to 1, that survivor is set to Stay and reported as
        // winner.
        if (player.isDead && ActiveEnemies.Count == 1)
        {
            ChangeAllEnemiesAI(AIInputWrapper.AiType.Stay);
            OnWonPlayer?.Invoke(ActiveEnemies.First());
        }

        if (!player.isDead && ActiveEnemies.Count == 0)
        {
            OnWonPlayer?.Invoke(player);
        }
    }

    /// <summary>
    /// Only enemies still in ActiveEnemies are changed; removed ones keep their last AI.
    /// </summary>
    public void ChangeAllEnemiesAI(AIInputWrapper.AiType type)
    {
        foreach (var enemy in ActiveEnemies)
        {
            enemy.GetComponent<AIInputWrapper>().ChangeAI(type);
        }
    }
}
