/*
 * Screens a phrase against a fixed list of blocked terms. The phrase is lower-cased, and it passes
 * only if no list entry occurs anywhere inside it as a substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class BlackListWords
{
    /// <summary>
    /// Entries are matched as raw substrings, so a short entry also rejects any longer word that
    /// contains it. Some entries carry a leading or trailing space, so they only match where a
    /// space sits beside them in the phrase. Entries in scripts without letter case are not changed
    /// by the lower-casing.
    /// </summary>
    static List<string> OfflineBlackList = new List<string> { "fuck" ,"shit","crap","cunt","pussy","penis","cock","sex","rape","rapist","ass","bitch","whore","prostitute","boob","titty","tits","bastard","bulshit","hooker","clitoris","blowjob","suck","viagra","anus","cum"
        ,"کیر","kir","کص","کس","kos","کون","koon","چاغال","chaghal","لاش","ننت","nanat","عمه","amme","بخور","bokhor","سکس","بکن","bokon","کننده","konande"
        ,"مادر","madar","بابا","baba","پدر","pedar","دستت","لا پا","la pa","لاپا","lapa","حروم","haroom","سوراخ","soorakh","surakh","سولاخ","soolakh","sulakh"
        ,"جنده","jende","کردم","kardam","کردنی","kardani","گشاد","goshad","گوز","gooz","چس","chos","قهبه", "قحبه","ghahbe","qahbe","شاش","shash","عن","بوزینه","میمون"
        ,"ارضا","erza","ننه","naneh","چوچول","choochool","choochol","chochool","chochol","شمبل","شومبول","shoombol","shombool","shombol","shumbul"
        ,"دول","dool","تخم","tokhm","مفعد","maghad","پشم","pashm","مخرج","makhraj","کرک","kork","ریدن","ridan","پهن","pehen","پشگل","peshgel","جیش","jish","بیضه","beize"
        ,"گوه","گه","goh","دیوس","dayus","dayoos","کثافت","kesafat","kasafat","قرمساق","ghoroms","ناموس","namoos","namos","زنا","zena"
        ,"سگ","sag","روسپی","roospi","ruspi","زاخار","zakhar","لاشی","lashi","روح","rooh","گاو","gaav","gav"
        ,"خر ", " خار","خار ","خوار","khar"," خر","به خطا","be khata","ترک","tork","لر","lor "," lor","کرد","kord","افغان","afghan"," الاغ","الاغ ","olaq","olagh"
        ,"موسوی","moosavi","musavi","خاتمی","khatami","خامنه","khamene","زنجانی","zanjani","zangani","رفسن","rafsan","لاریج","larij","روحانی","rohani",
        "جنتی","janati","مصباح","mesbah","امام","emam","نوح","nooh","مسیح","masih","christ","اسلام","eslam","بهایی","bahae","bahai","یهود","yahud","yahood", "~","|","`"};

    public static bool IsOK(string phrase)
    {
        // phrase must not be null. Lower-casing lets the Latin entries match whatever case was
        // typed.
        phrase = phrase.ToLower();
        // FirstOrDefault stops at the first entry found. A null result means no entry occurs, so
        // only then is the phrase accepted.
        string word = OfflineBlackList.FirstOrDefault(delegate (string w) { return !(phrase.IndexOf(w) == -1); });
        return word == null;
    }
}
