SELECT exhibit_nm AS exhibitName
FROM exhibit
WHERE lower(url) = lower(@url)
ORDER BY lang_cd = @lang_cd DESC, lang_cd = 'en-US' DESC
LIMIT 1;
