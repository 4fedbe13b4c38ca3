/*
 * Holds a table of issuers as JSON text in a constant string and turns it into a list of BinRecord
 * objects on demand, through one static property. Data flows from the constant text, through
 * JsonConvert.DeserializeObject, into a private static field, and from there to every caller. That
 * field is the only shared state. It is written once, by a compare-exchange, and only read after
 * that. Callers need no setup or call order: the first read of BinRecords does the parse, and
 * later reads reuse the stored result.
 */
using System.Collections.Generic;
using System.Threading;
using PelleVik.Core.Models.Bin;
using Newtonsoft.Json;

namespace PelleVik.Core.Utils
{
    /// <summary>
    /// Card-number prefix table per issuer, built from the embedded JSON text below the first time
    /// BinRecords is read.
    /// </summary>
    public static class BinData
    {
        /// <summary>
        /// Each array element has a banka_adi string and a marka string, which is empty for some
        /// entries. It also has two groups, kredi_karti and banka_karti, and each group holds a
        /// master_card array and a visa array of digit strings. A group whose array contains only
        /// blank lines is an empty JSON array. The text uses single quotes, which Json.NET's reader
        /// accepts for both names and values. This means the verbatim string needs no doubled
        /// double quotes. The prefixes are JSON strings, not numbers, so their digits reach the
        /// parser exactly as written. Array order here becomes list order after parsing.
        /// </summary>
        private const string Data = @"
        [
          {
            'banka_adi': 'T.C.ZİRAAT BANKASI A.Ş.',
            'marka': 'maximum',
            'kredi_karti': {
              'master_card': [
                '540134',
                '547287',
                '542374',
                '540130',
                '534981',
                '530905'
              ],
              'visa': [
                '454671',
                '454672',
                '454673',
                '454674',
                '413226',
                '444676',
                '444677',
                '444678',
                '469884'
              ]
            },
            'banka_karti': {
              'master_card': [
                '676123',
                '676124',
                '528208',
                '531102',
                '516932',
                '527682',
                '512440'
              ],
              'visa': [
                '447504',
                '407814',
                '476619'
              ]
        }
          },
          {
            'banka_adi': 'T.HALK BANKASI A.Ş.',
            'marka': 'paraf',
            'kredi_karti': {
              'master_card': [
                '540435',
                '543081',
                '552879',
                '510056',
                '521378'
              ],
              'visa': [
                '492094',
                '492095',
                '498852',
                '415514'
              ]
            },
            'banka_karti': {
              'master_card': [
                '676258',
                '588843',
                '639001',
                '526289',
                '526290'
              ],
              'visa': [
                '447505',
                '440776',
                '415515',
                '421030',
                '499821'
              ]
            }
          },
          {
            'banka_adi': 'T.VAKIFLAR BANKASI T.A.O.',
            'marka': 'world',
            'kredi_karti': {
              'master_card': [
                '540045',
                '540046',
                '542119',
                '547244',
                '542798',
                '542804',
                '552101',
                '520017',
                '554548'
              ],
              'visa': [
                '493840',
                '493841',
                '493846',
                '409084',
                '411724',
                '411944',
                '411942',
                '411943',
                '416757',
                '402940',
                '411979',
                '428945',
                '415792',
                '442671'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589311'
              ],
              'visa': [
                '0015',
                '491005'
              ]
            }
          },
          {
            'banka_adi': 'TÜRK EKONOMİ BANKASI A.Ş.',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '510138',
                '510139',
                '545124',
                '510221',
                '530853',
                '512803',
                '524839',
                '524840',
                '528920',
                '553090',
                '512753',
                '524346',
                '549998',
                '550449',
                '552207',
                '545148',
                '525314',
                '542259',
                '547985',
                '519780',
                '531531'
              ],
              'visa': [
                '440293',
                '440294',
                '427707',
                '479227',
                '406015',
                '440247',
                '440273',
                '402458',
                '402459',
                '489494',
                '489495',
                '489496',
                '459026',
                '450918',
                '455645',
                '427308',
                '438040'
              ]
            },
            'banka_karti': {
              'master_card': [
                '676578',
                '606329',
                '676406',
                '527026'
              ],
              'visa': [
                '440295',
                '440274',
                '402142',
                '447503',
                '404315'
              ]
            }
          },
          {
            'banka_adi': 'AKBANK T.A.Ş.',
            'marka': 'axess',
            'kredi_karti': {
              'master_card': [
                '557113',
                '557829',
                '552608',
                '552609',
                '521807',
                '520932',
                '512754',
                '524347',
                '553056'
              ],
              'visa': [
                '435508',
                '435509',
                '413252',
                '432071',
                '432072',
                '425669'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589004',
                '516840',
                '516841',
                '521942'
              ],
              'visa': [
                '474853',
                '474854'
              ]
            }
          },
          {
            'banka_adi': 'ŞEKERBANK T.A.Ş.',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '525404',
                '539703',
                '521827',
                '549208',
                '530866',
                '521394',
                '547311',
                '519753'
              ],
              'visa': [
                '494063',
                '494064',
                '433383',
                '433384',
                '403836',
                '411156',
                '411157',
                '411158',
                '411159'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589713',
                '676832',
                '516846'
              ],
              'visa': [
                '423833',
                '459068',
                '489401'
              ]
            }
          },
          {
            'banka_adi': 'T.GARANTİ BANKASI A.Ş.',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '540036',
                '540037',
                '542030',
                '540226',
                '540227',
                '545102',
                '554960',
                '554796',
                '552095',
                '557023',
                '544078',
                '558699',
                '540669',
                '540709',
                '521824',
                '521825',
                '521832',
                '520922',
                '520940',
                '520988',
                '528939',
                '553130',
                '514915',
                '541865',
                '521368',
                '557945',
                '534261',
                '546001',
                '547302',
                '520097',
                '522204',
                '528956',
                '533169',
                '543738',
                '548935',
                '540118',
                '526955',
                '524659'
              ],
              'visa': [
                '492186',
                '492187',
                '492193',
                '490175',
                '493845',
                '427314',
                '427315',
                '403280',
                '448472',
                '403666',
                '467293',
                '467294',
                '467295',
                '461668',
                '474151',
                '404308',
                '487074',
                '487075',
                '413836',
                '428220',
                '428221',
                '432154',
                '426886',
                '426887',
                '426888',
                '486567',
                '462274',
                '482489',
                '482490',
                '482491',
                '489478'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589318',
                '676283',
                '676255',
                '676827',
                '676651',
                '517040',
                '517041',
                '517042',
                '670606',
                '517048',
                '517049',
                '516961',
                '516943'
              ],
              'visa': [
                '401738',
                '405051',
                '410141',
                '405090',
                '426889',
                '409219',
                '420556',
                '420557',
                '489455'
              ]
            }
          },
          {
            'banka_adi': 'T.İŞ BANKASI A.Ş.',
            'marka': 'maximum',
            'kredi_karti': {
              'master_card': [
                '540667',
                '540668',
                '543771',
                '552096',
                '553058',
                '510152'
              ],
              'visa': [
                '450803',
                '454318',
                '454358',
                '454359',
                '454360',
                '418342',
                '418343',
                '418344',
                '418345'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589283',
                '603125'
              ],
              'visa': [
                '454314',
                '441075',
                '441076',
                '441077'
              ]
            }
          },
          {
            'banka_adi': 'YAPI VE KREDİ BANKASI A.Ş.',
            'marka': 'world',
            'kredi_karti': {
              'master_card': [


              ],
              'visa': [
                '479794',
                '479795',
                '492128',
                '450634',
                '492130',
                '492131',
                '455359',
                '491205',
                '491206',
                '404809',
                '446212',
                '476625',
                '476626'
              ]
            },
            'banka_karti': {
              'master_card': [


              ],
              'visa': [
                '494314',
                '401622',
                '490983',
                '413382',
                '414392',
                '442106',
                '420342'
              ]
            }
          },
          {
            'banka_adi': 'CITIBANK A.Ş.',
            'marka': 'axess',
            'kredi_karti': {
              'master_card': [
                '553493',
                '555087'
              ],
              'visa': [
                '471509',
                '437897'
              ]
            },
            'banka_karti': {
              'master_card': [


              ],
              'visa': [


              ]
            }
          },
          {
            'banka_adi': 'TURKISH BANK A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '529939',
                '518599',
                '552098'
              ],
              'visa': [


              ]
            },
            'banka_karti': {
              'master_card': [
                '589288',
                '677522'
              ],
              'visa': [


              ]
            }
          },
          {
            'banka_adi': 'ING BANK A.Ş.',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '540024',
                '540025',
                '542029',
                '548819',
                '554297',
                '542605',
                '510151',
                '547765',
                '542965',
                '542967',
                '554570',
                '532443',
                '550074',
                '526973',
                '526975'
              ],
              'visa': [
                '455571',
                '490805',
                '490806',
                '490807',
                '414070',
                '408579',
                '420322',
                '420323',
                '420324',
                '480296',
                '400684'
              ]
            },
            'banka_karti': {
              'master_card': [
                '676402',
                '603322'
              ],
              'visa': [
                '490808'
              ]
            }
          },
          {
            'banka_adi': 'FIBABANKA A.Ş.',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '534913',
                '543624',
                '518679',
                '522075',
                '522566',
                '527765'
              ],
              'visa': [


              ]
            },
            'banka_karti': {
              'master_card': [
                '603343'
              ],
              'visa': [


              ]
            }
          },
          {
            'banka_adi': 'TURKLAND BANK A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [


              ],
              'visa': [


              ]
            },
            'banka_karti': {
              'master_card': [
                '603005',
                '676429'
              ],
              'visa': [


              ]
            }
          },
          {
            'banka_adi': 'TEKSTİL BANKASI A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '545769',
                '545770',
                '514025',
                '558634',
                '521875'
              ],
              'visa': [
                '456057',
                '456059',
                '413729',
                '413972'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589416'
              ],
              'visa': [
                '445988'
              ]
            }
          },
          {
            'banka_adi': 'FİNANS BANK A.Ş.',
            'marka': 'cardfinans',
            'kredi_karti': {
              'master_card': [
                '545616',
                '545847',
                '547800',
                '545120',
                '521022',
                '521836',
                '519324',
                '547567',
                '531157',
                '529572',
                '530818',
                '542404'
              ],
              'visa': [
                '402277',
                '402278',
                '413583',
                '415565',
                '423398',
                '423277',
                '414388',
                '422376',
                '427311',
                '435653',
                '402563',
                '409364',
                '410147',
                '444029',
                '441007',
                '403082',
                '499850',
                '499851',
                '499852',
                '442395'
              ]
            },
            'banka_karti': {
              'master_card': [
                '601050',
                '677238',
                '516835'
              ],
              'visa': [
                '415956',
                '406386',
                '431379',
                '420092',
                '499853',
                '498749',
                '459333'
              ]
            }
          },
          {
            'banka_adi': 'HSBC BANK A.Ş.',
            'marka': 'advantage',
            'kredi_karti': {
              'master_card': [
                '550472',
                '550473',
                '510005',
                '552143',
                '525413',
                '542254',
                '556030',
                '556031',
                '556033',
                '556034',
                '545183',
                '519399',
                '525795',
                '556665',
                '512651',
                '540643'
              ],
              'visa': [
                '405917',
                '405918',
                '424909',
                '409071',
                '405913',
                '428240',
                '422629',
                '496019',
                '408969'
              ]
            },
            'banka_karti': {
              'master_card': [
                '676401',
                '677193'
              ],
              'visa': [
                '405919',
                '405903'
              ]
            }
          },
          {
            'banka_adi': 'ALTERNATİF BANK A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '522221',
                '544836',
                '516458',
                '558485'
              ],
              'visa': [
                '466280',
                '466281',
                '466282',
                '466283'
              ]
            },
            'banka_karti': {
              'master_card': [
                '627768',
                '670670'
              ],
              'visa': [
                '466284'
              ]
            }
          },
          {
            'banka_adi': 'BURGAN BANK A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [


              ],
              'visa': [
                '498516',
                '498517',
                '498518',
                '498519',
                '498520',
                '498521'
              ]
            },
            'banka_karti': {
              'master_card': [
                '589298'
              ],
              'visa': [
                '414941'
              ]
            }
          },
          {
            'banka_adi': 'DENİZBANK A.Ş.',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '543358',
                '543427',
                '543400',
                '554483',
                '558514',
                '510063',
                '510118',
                '510119',
                '520019',
                '520303',
                '514924',
                '512017',
                '512117',
                '558443',
                '558446',
                '558448',
                '558460',
                '552679',
                '546764',
                '529876',
                '533330',
                '522517',
                '523515',
                '544445',
                '544460',
                '521376',
                '544127',
                '549220',
                '547161',
                '531245',
                '530597'
              ],
              'visa': [
                '460345',
                '460347',
                '408625',
                '403134',
                '441139',
                '409070',
                '411924',
                '424360',
                '424361',
                '423667',
                '462276',
                '489456',
                '472914',
                '489457',
                '489458',
                '426391',
                '426392',
                '450050',
                '450051'
              ]
            },
            'banka_karti': {
              'master_card': [
                '601912',
                '517047',
                '516731',
                '670610',
                '516740',
                '516914',
                '508129'
              ],
              'visa': [
                '460346',
                '465574',
                '483747',
                '476662'
              ]
            }
          },
          {
            'banka_adi': 'ANADOLUBANK A.Ş.',
            'marka': 'world',
            'kredi_karti': {
              'master_card': [
                '522240',
                '522241',
                '558593',
                '554301'
              ],
              'visa': [
                '425846',
                '425847',
                '425848',
                '441341'
              ]
            },
            'banka_karti': {
              'master_card': [
                '603072',
                '676460'
              ],
              'visa': [
                '425849'
              ]
            }
          },
          {
            'banka_adi': 'AKTİF YATIRIM BANKASI A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '581877',
                '534563',
                '532813',
                '535843'
              ],
              'visa': [


              ]
            },
            'banka_karti': {
              'master_card': [
                '504166',
                '528246',
                '671121'
              ],
              'visa': [


              ]
            }
          },
          {
            'banka_adi': 'ODEA BANK A.Ş',
            'marka': 'axess',
            'kredi_karti': {
              'master_card': [
                '519261',
                '522356',
                '522347',
                '522362',
                '524677',
                '526952',
                '527369',
                '536255',
                '523416',
                '519007'
              ],
              'visa': [


              ]
            },
            'banka_karti': {
              'master_card': [
                '670868',
                '516944'
              ],
              'visa': [


              ]
            }
          },
          {
            'banka_adi': 'ALBARAKA TÜRK',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '534264',
                '548232',
                '547234',
                '511583'
              ],
              'visa': [
                '417715',
                '432284',
                '432285'
              ]
            },
            'banka_karti': {
              'master_card': [
                '627510',
                '677397'
              ],
              'visa': [
                '417716'
              ]
            }
          },
          {
            'banka_adi': 'KUVEYT TÜRK KATILIM',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '512595',
                '518896',
                '520180',
                '547564',
                '525312',
                '511660'
              ],
              'visa': [
                '402589',
                '402590',
                '402592',
                '403810',
                '403360',
                '410555',
                '410556',
                '431024'
              ]
            },
            'banka_karti': {
              'master_card': [
                '677055'
              ],
              'visa': [
                '402591'
              ]
            }
          },
          {
            'banka_adi': 'TÜRKİYE FİNANS ',
            'marka': 'bonus',
            'kredi_karti': {
              'master_card': [
                '549294',
                '537719',
                '521848',
                '512360',
                '552610',
                '528293'
              ],
              'visa': [
                '435627',
                '435628',
                '411685',
                '404952',
                '428462'
              ]
            },
            'banka_karti': {
              'master_card': [
                '627161',
                '677451',
                '606043'
              ],
              'visa': [
                '435629'
              ]
            }
          },
          {
            'banka_adi': 'ASYA KATILIM BANKASI A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '515849',
                '527585',
                '524384',
                '531334',
                '552529',
                '529462',
                '547799',
                '533149'
              ],
              'visa': [
                '402275',
                '402276',
                '416987',
                '402280',
                '441033',
                '477206'
              ]
            },
            'banka_karti': {
              'master_card': [
                '627462',
                '677131'
              ],
              'visa': [
                '407381',
                '407112'
              ]
            }
          },
          {
            'banka_adi': 'PROVUS BİLİŞİM HİZMETLERİ A.Ş.',
            'marka': '',
            'kredi_karti': {
              'master_card': [
                '520909',
                '512446',
                '515865',
                '539605',
                '549938',
                '554566'
              ],
              'visa': [


              ]
            },
            'banka_karti': {
              'master_card': [
                '677047',
                '533293',
                '516742',
                '528825',
                '528823',
                '515755',
                '515895',
                '521584'
              ],
              'visa': [
                '404990',
                '474823'
              ]
            }
          }
        ]";
        
        /// <summary>
        /// Stays null until a parse succeeds; after that it holds the one list every caller gets.
        /// </summary>
        private static List<BinRecord> _binRecords;
        
        /// <summary>
        /// Parsing is deferred to the first read, so loading the type costs nothing until the table
        /// is used. The same mutable list instance is returned on every call, so any change one
        /// caller makes to it is seen by all later callers.
        /// </summary>
        public static List<BinRecord> BinRecords
        {
            // The property has a getter but no setter. Its only write to the backing field is the
            // compare-exchange below, so callers can replace only the list's contents, never the
            // list instance itself.
            get
            {
                // This is the fast path once a parse has been stored: one reference read with no
                // lock and no parsing. Every read before that, including reads that race the first
                // parse, drops through and parses the full text.
                if (_binRecords != null) return _binRecords;
                // If the JSON fails to parse, JsonConvert throws, the field stays null, and the
                // next read tries the parse again and throws again. Of two first reads at once,
                // only the first parse to finish is kept, so both get the same list.
                Interlocked.CompareExchange(ref _binRecords, JsonConvert.DeserializeObject<List<BinRecord>>(Data), null);
                // The getter returns the field, not the list it just parsed. For a thread whose
                // compare-exchange lost the race, that parsed list is thrown away, and this read
                // hands back the winner's list instead. Reading the field here is what makes every
                // caller share one instance.
                return _binRecords;
            }
        }
    }
}
