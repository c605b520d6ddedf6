/*
 * Holds the game's user-facing text as static strings that Initailize fills in Korean when the
 * device's system language is Korean, and in English for every other language. Callers read the
 * fields directly, so Initailize must run before any of them is used; until then each field is
 * null. Calling it again re-reads the system language and overwrites every field.
 */
using UnityEngine;

public class LocalizationString
{
    /// <summary>
    /// Each field below is assigned in both language branches; a new field must be set in each
    /// branch, or it stays null in the other language.
    /// </summary>
    public static string confirm;
    public static string save;
    public static string load;
    public static string yes;
    public static string no;
    public static string restore;
    public static string moreSoul, pay, iOSPay, haveItem, boughtItem, adLimit;
    public static string slot, slotExplain, slotSoulLack;
    public static string gameExplain;
    public static string adopt, adoptExplain, sameDevilExplain, adoptSoulLack;
    public static string soulGain30;
    public static string upExplain;
    public static string dateAlertExplain, deleteExplain, soulLack, dateExplain, upMaxExplain, upSuccessExplain, partnerBreakExplain, dateFailExplain;
    public static string nameExplain, namePlaceholder, coupleAlertExplain;
    /// <summary>
    /// Picks one branch by comparing Application.systemLanguage with SystemLanguage.Korean; any
    /// other value, including Unknown, falls to the English branch.
    /// </summary>
    public static void Initailize()
    {
        if (Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            confirm = "확인";
            save = "저장";
            load = "로드";
            yes = "네";
            no = "아니요";
            restore = "복원";

            // Embedded \n characters force line breaks, and they are placed per language, so they
            // do not match between the two branches.
            moreSoul = "30개의 영혼을 모아\n새로운 아이템을 얻어주세요";
            // Prices and counts such as 1000 won, $1, 500 or 1000 souls are literal text, not read
            // from any value, so they must be edited here when the amounts change.
            pay = "1000원에 모든 아이템을 구입하시겠습니까?";
            iOSPay = "1000원에 모든 아이템을 구입하시겠습니까?\n이미 구입을 하셨다면 '복원'을 눌러주세요";
            haveItem = "축하합니다 아이템을 다 모으셨네요!";
            boughtItem = "아이템을 다 사셨어요";
            adLimit = "광고는 하루에 12번만 볼 수 있어요";

            slot = "슬롯";
            slotExplain = "영혼 500개로 슬롯을 구매하시겠습니까?";
            slotSoulLack = "영혼이 500개 보다 적습니다";

            gameExplain = "카드를 터치해서 같은 그림을 맞춰주세요";

            adopt = "입양";
            adoptExplain = "이 악마를 영혼 1000개로 입양하시겠습니까?";
            sameDevilExplain = "이미 같은 악마를 입양했어요";
            adoptSoulLack = "1000개의 영혼을 모아\n입양을 해주세요";

            soulGain30 = "영혼 30개를 얻었어요";
            // {0} is a composite format placeholder: string.Format(upExplain, 50) gives the
            // English text ending "with 50 souls?"; upSuccessExplain takes its value the same way.
            upExplain = "호감도를 영혼 " + "{0}" + "개로 올리시겠습니까?";

            dateAlertExplain = "데이트 비용으로 영혼 100개가 필요해요";
            deleteExplain = "이 악마를 지우시겠습니까?";
            soulLack = "영혼이 부족합니다";
            dateExplain = "이 악마와 사귀실래요?";
            upMaxExplain = "호감도가 가득찼어요";
            upSuccessExplain = "호감도가 " + "{0}" + "로 올랐어요";
            partnerBreakExplain = "이 악마와 헤어질까요?";
            dateFailExplain = "호감도가 상대보다 낮아서 상대가 거절했어요";

            nameExplain = "이름을 정해주세요";
            namePlaceholder = "이름없음";
            coupleAlertExplain = "상대가 호감도가 더 높아서\n내일 차일 수 있어요";
        }
        else
        {
            // The English fallback must keep its fields and placeholders in step with the Korean
            // branch.
            confirm = "Confirm";
            save = "Save";
            load = "Load";
            yes = "Yes";
            no = "No";
            restore = "Restore";

            moreSoul = "You need to have more than 30 souls to get a new item";
            pay = "Do you want to buy all items for $1";
            iOSPay = "Do you want to buy all items for $1\nif you already bought, please touch 'restore'";
            haveItem = "congratulations! You have all items";
            boughtItem = "You already bought all items";
            adLimit = "You can watch ads only 12 times per day";

            slot = "Slot";
            slotExplain = "Do you want to buy\na slot with 500 souls?";
            slotSoulLack = "souls are less than 500";

            gameExplain = "Please, touch 2 cards to make a guess of same pictures";

            adopt = "Adopt";
            adoptExplain = "Do you want to adopt this devil with 1000 souls?";
            sameDevilExplain = "You already have same devil";
            adoptSoulLack = "You need to have more than 1000 souls to adopt";

            soulGain30 = "You gained 30 souls";
            upExplain = "Do you want to upgrade likability with " + "{0}" + " souls?";

            dateAlertExplain = "You need 100 souls to go on a blind date";
            deleteExplain = "Do you want to delete this devil?";
            soulLack = "You have not enough souls";
            dateExplain = "Do you want to be a lover?";
            upMaxExplain = "You are full of likability";
            upSuccessExplain = "Likability is increased to " + "{0}";
            partnerBreakExplain = "Do you want to break up?";
            dateFailExplain = "Turned down on a blind date because likability is lower.";

            nameExplain = "Choose name";
            namePlaceholder = "No name";
            coupleAlertExplain = "Can be break up if likability's lower until tomorrow";
        }
    }
}
