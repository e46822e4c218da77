/*
 * Derives a birth country name from a 13-character social security number string. Characters at
 * indexes 5 and 6 act as the birth department: 2A, 2B or any number below 99 give FRANCE, while 99
 * sends the five characters from index 5 into a switch of foreign codes. The result is null when
 * the length is wrong or the department or country part is not numeric. Otherwise it is an
 * uppercase French country name when a code matches, or the literal string Unknow when a 99 code
 * has no entry.
 */
using System.Linq;
using System;
namespace PeltaTro.Extensions
{
    public static class NumSSExtension
    {
        /// <summary>
        /// Called as an extension on the number string. A null string makes LINQ's Count throw
        /// ArgumentNullException before any check runs. On a non-null string, Count walks the
        /// characters and equals Length.
        /// </summary>
        public static string ToBirthCountry(this string sSSNumber)
        {
            // The length check also keeps the Substring calls below in range, because the widest
            // one reads indexes 5 through 9 of the 13 characters.
            if (sSSNumber.Count() != 13)
                return null;

            // Indexes 5 and 6 are read as the department; for example, "1850575123456" yields
            // "75".
            string department = sSSNumber.Substring(5, 2);

            int nDepartment;
            // Corsica (2A, 2B) is French; any other non-numeric department returns null rather than a country.
            if (department == "2A" || department == "2B")
                return "FRANCE";
            // int.TryParse with default styles also accepts a leading sign or surrounding spaces,
            // so two characters such as " 7" parse as a number instead of returning null.
            if (!int.TryParse(department, out nDepartment))
                return null;

            // Every parsed department below 99, including 00, counts as French. Because the part
            // is only two characters long, "99" is the only text that reaches the country lookup.
            if (nDepartment < 99)
                return "FRANCE";

            // Parsed separately from nDepartment because the lookup key spans the department and
            // the three characters after it.
            int nCountry;
            // With the first two characters known to be 99, the five characters from index 5 parse
            // to 99 followed by the three digits at indexes 7 to 9; for example, "1850599125123"
            // gives 99125 and returns ALBANIE. Non-digits in that span return null.
            if (!int.TryParse(sSSNumber.Substring(5,5), out nCountry))
                return null;

            // Each case returns a fixed uppercase French name exactly as stored, with its spaces
            // around hyphens and combined territories. Callers comparing the text must match it
            // character for character, as in "PAYS - BAS, ARUBA".
            switch (nCountry)
            {
                // The 991xx codes that follow name European states and territories. They are not
                // in numeric order, but C# forbids duplicate case labels, so each code maps to
                // exactly one name.
                case 99125:
                    return "ALBANIE";
                case 99109:
                    return "ALLEMAGNE";
                case 99130:
                    return "ANDORRE";
                case 99135:
                    return "PAYS - BAS, ARUBA";
                case 99110:
                    return "AUTRICHE";
                case 99131:
                    return "BELGIQUE";
                case 99148:
                    return "BIELORUSSIE";
                case 99118:
                    return "BOSNIE - HERZEGOVINE";
                // Some entries cover several territories in one string, so distinct places such as
                // Norway and Svalbard return the same text.
                case 99103:
                    return "NORVEGE, BOUVET(ILE), SVALBARD et ILE JAN MAYEN";
                case 99111:
                    return "BULGARIE";
                case 99119:
                    return "CROATIE";
                case 99101:
                    return "DANEMARK/FEROE(ILES)";
                case 99134:
                    return "ESPAGNE";
                case 99106:
                    return "ESTONIE";
                case 99156:
                    return "EX - REPUBLIQUE YOUGOSLAVE DE MACEDOINE";
                case 99105:
                    return "FINLANDE";
                case 99133:
                    return "GIBRALTAR";
                case 99126:
                    return "GRECE";
                case 99132:
                    return "ROYAUME - UNI, GUERNESEY, JERSEY, MAN (ILE)";
                case 99112:
                    return "HONGRIE";
                case 99136:
                    return "IRLANDE, ou EIRE";
                case 99102:
                    return "ISLANDE";
                case 99127:
                    return "ITALIE";
                case 99107:
                    return "LETTONIE";
                case 99157:
                    return "KOSOVO";
                case 99113:
                    return "LIECHTENSTEIN";
                case 99108:
                    return "LITUANIE";
                case 99137:
                    return "LUXEMBOURG";
                case 99144:
                    return "MALTE";
                case 99151:
                    return "MOLDAVIE";
                case 99138:
                    return "MONACO";
                case 99120:
                    return "MONTENEGRO";
                case 99122:
                    return "POLOGNE";
                case 99139:
                    return "PORTUGAL";
                // Separate codes exist for related states, as here for the two German states
                // alongside 99109 ALLEMAGNE, and each code returns only its own name.
                case 99141:
                    return "REPUBLIQUE DEMOCRATIQUE ALLEMANDE";
                case 99142:
                    return "REPUBLIQUE FEDERALE D'ALLEMAGNE";
                case 99114:
                    return "ROUMANIE";
                case 99123:
                    return "RUSSIE";
                case 99128:
                    return "SAINT - MARIN";
                case 99121:
                    return "SERBIE";
                case 99117:
                    return "SLOVAQUIE";
                case 99145:
                    return "SLOVENIE";
                case 99104:
                    return "SUEDE";
                case 99140:
                    return "SUISSE";
                // 99115 TCHECOSLOVAQUIE, 99116 TCHEQUE(REPUBLIQUE) and 99117 SLOVAQUIE are
                // distinct codes, so the same region can come back under different names depending
                // on the code in the number.
                case 99115:
                    return "TCHECOSLOVAQUIE";
                case 99116:
                    return "TCHEQUE(REPUBLIQUE)";
                // TURQUIE D'EUROPE is kept apart from 99208 TURQUIE in the 992xx block, so two
                // codes name parts of Turkey.
                case 99124:
                    return "TURQUIE D'EUROPE";
                case 99155:
                    return "UKRAINE";
                case 99129:
                    return "VATICAN, ou SAINT-SIEGE";
                // The 992xx block begins here with Asian and Middle-Eastern names, CHYPRE (99254)
                // included.
                case 99212:
                    return "AFGHANISTAN";
                case 99201:
                    return "ARABIE SAOUDITE";
                case 99252:
                    return "ARMENIE";
                case 99253:
                    return "AZERBAIDJAN";
                case 99249:
                    return "BAHREIN";
                case 99246:
                    return "BANGLADESH";
                case 99214:
                    return "BHOUTAN";
                case 99224:
                    return "BIRMANIE";
                case 99225:
                    return "BRUNEI";
                case 99234:
                    return "CAMBODGE";
                case 99216:
                    return "CHINE";
                case 99254:
                    return "CHYPRE";
                // Three Korea codes are kept apart: 99237 returns the plain COREE, while 99239 and
                // 99238 return the two republics.
                case 99237:
                    return "COREE";
                case 99239:
                    return "COREE(REPUBLIQUE DE)";
                case 99238:
                    return "COREE(REPUBLIQUE POPULAIRE DEMOCRATIQUE DE)";
                case 99247:
                    return "EMIRATS ARABES UNIS";
                case 99228:
                    return "ETATS MALAIS NON FEDERES";
                case 99255:
                    return "GEORGIE";
                // INDE and GOA share one code and one string.
                case 99223:
                    return "INDE, GOA";
                case 99230:
                    return "HONG - KONG";
                case 99231:
                    return "INDONESIE";
                case 99204:
                    return "IRAN";
                case 99203:
                    return "IRAQ";
                case 99207:
                    return "ISRAEL";
                case 99217:
                    return "JAPON";
                case 99222:
                    return "JORDANIE";
                // Regions such as KAMTCHATKA, SIBERIE (99209) and TURKESTAN RUSSE (99210) have
                // codes of their own, apart from 99123 RUSSIE.
                case 99211:
                    return "KAMTCHATKA";
                case 99256:
                    return "KAZAKHSTAN";
                case 99257:
                    return "KIRGHIZISTAN";
                case 99240:
                    return "KOWEIT";
                case 99241:
                    return "LAOS";
                case 99205:
                    return "LIBAN";
                case 99232:
                    return "MACAO";
                case 99227:
                    return "MALAISIE";
                case 99229:
                    return "MALDIVES";
                case 99218:
                    return "MANDCHOURIE";
                case 99242:
                    return "MONGOLIE";
                case 99215:
                    return "NEPAL";
                case 99250:
                    return "OMAN";
                case 99258:
                    return "OUZBEKISTAN";
                case 99213:
                    return "PAKISTAN";
                // Letter case is not uniform: this name, like 99136 IRLANDE, ou EIRE, mixes
                // lowercase into the capitals.
                case 99261:
                    return "PALESTINE(Etat de)";
                case 99220:
                    return "PHILIPPINES";
                case 99221:
                    return "POSSESSIONS BRITANNIQUES AU PROCHE-ORIENT";
                case 99248:
                    return "QATAR";
                case 99209:
                    return "SIBERIE";
                case 99226:
                    return "SINGAPOUR";
                case 99235:
                    return "SRI LANKA";
                case 99206:
                    return "SYRIE";
                case 99259:
                    return "TADJIKISTAN";
                case 99236:
                    return "TAIWAN";
                case 99219:
                    return "THAILANDE";
                case 99262:
                    return "TIMOR ORIENTAL";
                case 99210:
                    return "TURKESTAN RUSSE";
                case 99260:
                    return "TURKMENISTAN";
                case 99208:
                    return "TURQUIE";
                case 99243:
                    return "VIET NAM";
                case 99244:
                    return "VIET NAM DU NORD";
                case 99245:
                    return "VIET NAM DU SUD";
                // Three Yemen codes exist: 99251 YEMEN, 99233 YEMEN DEMOCRATIQUE and 99202
                // YEMEN(REPUBLIQUE ARABE DU).
                case 99251:
                    return "YEMEN";
                case 99233:
                    return "YEMEN DEMOCRATIQUE";
                case 99202:
                    return "YEMEN(REPUBLIQUE ARABE DU)";
                // The 993xx block begins here with African names, plus Atlantic islands such as
                // the Azores, Madeira and the Canaries.
                case 99319:
                    return "ACORES, MADERE";
                case 99303:
                    return "AFRIQUE DU SUD";
                case 99352:
                    return "ALGERIE";
                case 99395:
                    return "ANGOLA";
                case 99327:
                    return "BENIN";
                case 99347:
                    return "BOTSWANA";
                case 99331:
                    return "BURKINA";
                case 99321:
                    return "BURUNDI";
                case 99322:
                    return "CAMEROUN";
                // CAMEROUN ET TOGO is a combined code, separate from 99322 CAMEROUN and 99345
                // TOGO.
                case 99305:
                    return "CAMEROUN ET TOGO";
                case 99313:
                    return "CANARIES(ILES), PRESIDES, PROVINCES ESPAGNOLES D'AFRIQUE";
                case 99396:
                    return "CAP - VERT";
                case 99323:
                    return "CENTRAFRICAINE(REPUBLIQUE)";
                case 99397:
                    return "COMORES";
                case 99324:
                    return "CONGO";
                case 99312:
                    return "CONGO(REPUBLIQUE DEMOCRATIQUE)";
                case 99326:
                    return "COTE D'IVOIRE";
                case 99399:
                    return "DJIBOUTI";
                case 99301:
                    return "EGYPTE";
                case 99317:
                    return "ERYTHREE";
                case 99391:
                    return "ESWATINI";
                case 99315:
                    return "ETHIOPIE";
                case 99328:
                    return "GABON";
                case 99304:
                    return "GAMBIE";
                case 99329:
                    return "GHANA";
                case 99330:
                    return "GUINEE";
                case 99314:
                    return "GUINEE EQUATORIALE";
                case 99392:
                    return "GUINEE - BISSAU";
                case 99320:
                    return "ILES PORTUGAISES DE L'OCEAN INDIEN";
                case 99332:
                    return "KENYA";
                case 99348:
                    return "LESOTHO";
                case 99302:
                    return "LIBERIA";
                case 99316:
                    return "LIBYE";
                case 99333:
                    return "MADAGASCAR";
                case 99334:
                    return "MALAWI";
                case 99335:
                    return "MALI";
                case 99350:
                    return "MAROC";
                case 99390:
                    return "MAURICE";
                case 99336:
                    return "MAURITANIE";
                case 99393:
                    return "MOZAMBIQUE";
                case 99311:
                    return "NAMIBIE";
                case 99337:
                    return "NIGER";
                case 99338:
                    return "NIGERIA";
                case 99308:
                    return "ZANZIBAR, OCEAN INDIEN(TERRITOIRE BRITANNIQUE DE L')";
                case 99339:
                    return "OUGANDA";
                case 99340:
                    return "RWANDA";
                case 99389:
                    return "SAHARA OCCIDENTAL";
                case 99306:
                    return "SAINTE HELENE, ASCENSION ET TRISTAN DA CUNHA";
                case 99394:
                    return "SAO TOME-ET - PRINCIPE";
                case 99341:
                    return "SENEGAL";
                case 99398:
                    return "SEYCHELLES";
                case 99342:
                    return "SIERRA LEONE";
                case 99318:
                    return "SOMALIE";
                case 99343:
                    return "SOUDAN";
                // This combined entry overlaps 99343 SOUDAN, 99332 KENYA and 99339 OUGANDA, each
                // of which keeps its own code.
                case 99307:
                    return "SOUDAN ANGLO-EGYPTIEN, KENYA, OUGANDA";
                case 99349:
                    return "SOUDAN DU SUD";
                case 99325:
                    return "TANGER";
                case 99309:
                    return "TANZANIE";
                case 99344:
                    return "TCHAD";
                case 99345:
                    return "TOGO";
                case 99351:
                    return "TUNISIE";
                case 99346:
                    return "ZAMBIE";
                case 99310:
                    return "ZIMBABWE";
                // The 994xx block holds the Americas, including Greenland and the Caribbean
                // territories; the United States and Alaska share this one string.
                case 99404:
                    return "ETATS - UNIS, ALASKA";
                // The longest names, like this one, list many territories in a single return
                // value, so display code should expect strings well over a hundred characters.
                case 99425:
                    return "VIERGES BRITANNIQUES(ILES), CAIMANES(ILES), BERMUDES, ANGUILLA, MONTSERRAT, TURKS ET CAIQUES(ILES), TERRITOIRES DU ROYAUME - UNI AUX ANTILLES";
                case 99441:
                    return "ANTIGUA - ET - BARBUDA";
                case 99431:
                    return "ANTILLES NEERLANDAISES";
                case 99415:
                    return "ARGENTINE";
                case 99436:
                    return "BAHAMAS";
                case 99434:
                    return "BARBADE";
                case 99429:
                    return "BELIZE";
                case 99418:
                    return "BOLIVIE";
                case 99443:
                    return "BONAIRE, SAINT EUSTACHE ET SABA";
                case 99416:
                    return "BRESIL";
                case 99401:
                    return "CANADA";
                case 99417:
                    return "CHILI";
                case 99419:
                    return "COLOMBIE";
                case 99406:
                    return "COSTA RICA";
                case 99407:
                    return "CUBA";
                // This name contains a non-ASCII Ç, so its bytes depend on the encoding used when
                // the string is written out.
                case 99444:
                    return "CURAÇAO";
                case 99408:
                    return "DOMINICAINE(REPUBLIQUE)";
                case 99438:
                    return "DOMINIQUE";
                case 99414:
                    return "EL SALVADOR";
                case 99420:
                    return "EQUATEUR";
                case 99427:
                    return "GEORGIE DU SUD ET LES ILES SANDWICH DU SUD, MALOUINES, OU FALKLAND(ILES), TERR.DU ROYAUME-UNI DANS L'ATLANTIQUE SUD";
                case 99435:
                    return "GRENADE";
                case 99430:
                    return "GROENLAND";
                case 99409:
                    return "GUATEMALA";
                case 99428:
                    return "GUYANA";
                case 99410:
                    return "HAITI";
                case 99411:
                    return "HONDURAS";
                case 99426:
                    return "JAMAIQUE";
                // LABRADOR (99403) and TERRE - NEUVE (99402) have codes separate from 99401
                // CANADA.
                case 99403:
                    return "LABRADOR";
                case 99405:
                    return "MEXIQUE";
                case 99412:
                    return "NICARAGUA";
                case 99413:
                    return "PANAMA";
                case 99421:
                    return "PARAGUAY";
                case 99422:
                    return "PEROU";
                case 99432:
                    return "PORTO RICO, VIERGES DES ETATS - UNIS(ILES), TERR.DES ETATS-UNIS D'AMERIQUE EN AMERIQUE";
                case 99442:
                    return "SAINT - CHRISTOPHE - ET - NIEVES";
                case 99439:
                    return "SAINTE - LUCIE";
                case 99445:
                    return "SAINT - MARTIN(PARTIE NEERLANDAISE)";
                case 99440:
                    return "SAINT - VINCENT - ET - LES GRENADINES";
                case 99437:
                    return "SURINAME";
                case 99402:
                    return "TERRE - NEUVE";
                case 99433:
                    return "TRINITE - ET - TOBAGO";
                case 99423:
                    return "URUGUAY";
                case 99424:
                    return "VENEZUELA";
                // The 995xx block holds Oceania; its highest code is 99517.
                case 99501:
                    return "AUSTRALIE, CHRISTMAS(ILE), COCOS ou KEELING(ILES), HEARD ET MACDONALD(ILES), NORFOLK(ILE)";
                case 99502:
                    return "NOUVELLE - ZELANDE, COOK(ILES), NIUE, TOKELAU";
                case 99508:
                    return "FIDJI";
                case 99505:
                    return "GUAM, SAMOA AMERICAINES, MARIANNES DU NORD(ILES), TERR.DES ETATS-UNIS D'AMERIQUE EN OCEANIE";
                // HAWAII(ILES) is separate from 99404 ETATS - UNIS, ALASKA.
                case 99504:
                    return "HAWAII(ILES)";
                case 99513:
                    return "KIRIBATI";
                case 99515:
                    return "MARSHALL(ILES)";
                case 99516:
                    return "MICRONESIE(ETATS FEDERES DE)";
                case 99507:
                    return "NAURU";
                case 99517:
                    return "PALAOS(ILES)";
                case 99510:
                    return "PAPOUASIE - NOUVELLE - GUINEE";
                case 99503:
                    return "PITCAIRN(ILE)";
                case 99512:
                    return "SALOMON(ILES)";
                case 99506:
                    return "SAMOA OCCIDENTALES";
                case 99509:
                    return "TONGA";
                case 99511:
                    return "TUVALU";
                case 99514:
                    return "VANUATU";
            }
            // Reached only for a well-formed 99xxx code with no case, such as 99100 or 99999. The
            // literal Unknow, rather than null, tells callers that the number parsed but matched
            // no entry.
            return "Unknow";
        }

    }
}
